using UnityEngine;
using UnityEngine.UI;
#if USE_ANIMATION_V2
using DG.Tweening;
#endif //! USE-ANIMATION_V2

public class UITableStatisticsButton : MonoBehaviour {
	public Text								textPercent;
	public Image[]							arrayImageSelectProfil;

	public void SetTablePercent(int tablePercent) {
		if (textPercent) {
			textPercent.text = tablePercent.ToString()+"%";
		}
	}

	public void SetSelectedTable(bool bSelected) {
		if (bSelected) {
			for (int i = 0 ; i < arrayImageSelectProfil.Length ; i++) {
				arrayImageSelectProfil [i].gameObject.SetActive (true);
				arrayImageSelectProfil [i].SendMessage ("GoingIn", SendMessageOptions.DontRequireReceiver);
			}
		} else {
			for (int i = 0 ; i < arrayImageSelectProfil.Length ; i++) {
				arrayImageSelectProfil[i].gameObject.SetActive (false);
			}
		}
	}

	public void ButtonSelectTable() {
		if (GetComponentInParent<UITablesStatistics> ()) {
			GetComponentInParent<UITablesStatistics> ().SelectTableStatistics (this);
		}
	}
}
