/*
 * Each time the object is enabled, clears the just-unlocked flag for every button listed in
 * m_ArrayButtonTypeInfosDesc.
 */
using UnityEngine;

public class UICancelPopupInfosEduc04 : MonoBehaviour {
	
	[System.Serializable]
	public class ButtonTypeInfosDesc {
		/// <summary>
		/// Type, id and sub id together name one button in the metagame manager, and -1 is the
		/// default for both ids.
		/// </summary>
		public ManagerMetaGameEduc04.E_BUTTON_TYPE				m_ButtonType;
		public int												m_ButtonId = -1;
		public int												m_ButtonSubId = -1;

		ButtonTypeInfosDesc() {
			m_ButtonId = m_ButtonSubId = -1;
		}
	}
	public ButtonTypeInfosDesc[]								m_ArrayButtonTypeInfosDesc;

	void OnEnable() {
		for (int iButtonTypeInfosDesc = 0 ; iButtonTypeInfosDesc < m_ArrayButtonTypeInfosDesc.Length ; iButtonTypeInfosDesc++ ) {
			ButtonTypeInfosDesc descType = m_ArrayButtonTypeInfosDesc [iButtonTypeInfosDesc];
			AppControllerEduc04.appControllerEduc04.managerMetagameEduc04.SetButtonJustUnlockedDesc (false, descType.m_ButtonType, descType.m_ButtonId, descType.m_ButtonSubId);
		}
	}
}
