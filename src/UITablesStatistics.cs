using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
#if USE_ANIMATION_V2
using DG.Tweening;
#endif //! USE-ANIMATION_V2

public class UITablesStatistics : MonoBehaviour {

	[System.Serializable]
	public class TableStatiscticsButtonInfos {
		public UITableStatisticsButton			tableStatisticsButton;
		public Color							color;
		public Color							colorText;
	}

	public List<TableStatiscticsButtonInfos>	m_listTableStatisticsButton;	
	public List<UITableOperationStatistics> 	m_listTableOperationStatistics;

	int											_curSelectedTable = -1;

	void OnEnable() {
		SelectTableStatistics (0);
	}

	public void CreateTablesStatisticsButton() {
		_UpdateSelectedTableStatistics ();
	}

	public void FillTableWithStatistics() {
		for (int iTable = 0; iTable < m_listTableStatisticsButton.Count; iTable++) {
			float percent = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeTableCurProgressionRatio (iTable+1);
			percent *= 100.0f;
			m_listTableStatisticsButton [iTable].tableStatisticsButton.SetTablePercent ((int)percent);
		}

		_UpdateSelectedTableStatistics ();
	}

	public void SelectTableStatistics(UITableStatisticsButton button) {
		int iIndex = GetTableStatisticsButtonIndex (button);
		SelectTableStatistics (iIndex);
	}

	public void SelectTableStatistics(int index) {
		if (index != -1 && index != _curSelectedTable) {
			_curSelectedTable = index;
			_UpdateSelectedTableStatistics ();
		}
	}

	int GetTableStatisticsButtonIndex(UITableStatisticsButton button) {
		if (m_listTableStatisticsButton != null) {
			return m_listTableStatisticsButton.FindIndex (x => x.tableStatisticsButton == button);
		}
		return -1;
	}

	void _UpdateSelectedTableStatistics() {
		for (int iTable = 0; iTable < m_listTableStatisticsButton.Count; iTable++) {
			m_listTableStatisticsButton [iTable].tableStatisticsButton.SetSelectedTable (iTable == _curSelectedTable);
		}

		if (_curSelectedTable >= 0 && _curSelectedTable < m_listTableStatisticsButton.Count) {
			for (int iOper = 0; iOper < m_listTableOperationStatistics.Count; iOper++) {
				float ratio = AppControllerEduc04.appControllerEduc04.managerOperationEduc04.ComputeOperationCurProgressionRatio(_curSelectedTable+1, iOper+1);
				m_listTableOperationStatistics[iOper].SetupTableOperationStatistics(_curSelectedTable+1, ratio, m_listTableStatisticsButton[_curSelectedTable].color, m_listTableStatisticsButton[_curSelectedTable].colorText);

				BhvInOut bhvInOut = m_listTableOperationStatistics[iOper].GetComponent<BhvInOut>();
				if( bhvInOut != null ) {
					bhvInOut.GoingIn();
				}
			}
		}
	}
}
