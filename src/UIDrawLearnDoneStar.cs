/*
 * On awake, shows the star only when the operation from the sibling LoadLearnPage has reached the
 * maximum level. Without LoadLearnPage both operands stay 0, and with no matching operation the
 * star is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDrawLearnDoneStar : MonoBehaviour {

	public GameObject		star;

	void Awake() {
		int leftChiffre = 0;
		int rightChiffre = 0;

		if (GetComponent<LoadLearnPage> ()) {
			leftChiffre = GetComponent<LoadLearnPage> ().operationLeftChiffre;
			rightChiffre = GetComponent<LoadLearnPage> ().operationRightChiffre;
		}

		OperationDesc operationDesc = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.FindOperationDesc (leftChiffre, rightChiffre);

		if (star) {
			if (operationDesc && operationDesc.infos.curLevel == OperationDesc.OperationDescInfos.s_IdMaxLevel) {
				star.SetActive (true);
			} else {
				star.SetActive (false);
			}
		}
	}
}
