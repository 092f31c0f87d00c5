/*
 * Displays one table's money from the metagame manager on textMoneyTable, or on this object when
 * that field is unset. Enabling resets the display to the value, while UpdateMoneyValue sets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextMoneyTable : MonoBehaviour {

	public int table;

	public GameObject textMoneyTable;

	void OnEnable () {
		if (textMoneyTable == null) {
			textMoneyTable = gameObject;
		}

		_ApplyValue (AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetMoneyFromTable (table), true);
	}

	public void UpdateMoneyValue() {
		_ApplyValue (AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.GetMoneyFromTable (table), false);
	}

	/// <summary>
	/// Uses UIDrawElement when present; reset chooses ResetToValue over SetValue. The plain Text
	/// fallback ignores reset.
	/// </summary>
	void _ApplyValue(float value, bool reset) {
		UIDrawElement drawElement = textMoneyTable.GetComponent<UIDrawElement> ();
		if (drawElement != null) {
			if (reset) {
				drawElement.ResetToValue (value);
			} else {
				drawElement.SetValue (value);
			}
		} else {
			Text textComp = textMoneyTable.GetComponentInChildren<Text> ();
			if (textComp) {
				textComp.text = value.ToString ();
			}
		}
	}
}
