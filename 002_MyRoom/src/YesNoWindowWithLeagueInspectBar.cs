/*
 * A yes/no dialog that also shows a league inspection bar and a record summary for each of two
 * players. Create instantiates the prefab under the UI root, then fills the texts and hands the
 * inspection data to the bar. It stores the caller's callback last. Each summary label is built
 * from the same inspection info: player index 0 goes to the first label and index 1 to the second.
 */
using UnityEngine;

public class YesNoWindowWithLeagueInspectBar : YesNoExec
{
    [SerializeField] LeagueInspectionBar m_leagueInspectionBar; // リーグアリーナで戦っているプレイヤーの情報を表示するバー
    [SerializeField] UILabel m_player1ResultInfoLabel;          // プレイヤー1の戦績情報を表示するラベル
    [SerializeField] UILabel m_player2ResultInfoLabel;          // プレイヤー2の戦績情報を表示するラベル

    // この関数で画面を作成する
	public static YesNoWindowWithLeagueInspectBar Create(System.Action<bool> result, string title, string message, string yesLabel, string noLabel, LeagueUtil.LeagueInspectionInfo inspectionInfo) {
		// Assumes the prefab carries this component; GetComponent on it is used without a null
		// check.
		YesNoWindowWithLeagueInspectBar yesno = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UserInterface/Prefab/YesNoWindowWithLeagueInspectionBar").GetComponent<YesNoWindowWithLeagueInspectBar>();
		yesno.SetLabel(title, message, yesLabel, noLabel, inspectionInfo);
		yesno.yes_noFlag = result;
		return yesno;
	}

    // タイトルと本文、プレイヤー情報を表示するバー、ボタンの文字を入れる
	public void SetLabel(string title, string message, string yesLabel, string noLabel, LeagueUtil.LeagueInspectionInfo inspectionInfo) {

        // タイトル等を格納
        SetLabel(title, message, yesLabel, noLabel);

        // プレイヤー情報のバー
        m_leagueInspectionBar.SetInfo(inspectionInfo);

		// Index 0 is read from the leagueResultS and playerInfoS arrays for the first label, and
		// index 1 for the second.
		m_player1ResultInfoLabel.text = GetResultInfoString(inspectionInfo, 0);
		m_player2ResultInfoLabel.text = GetResultInfoString(inspectionInfo, 1);
	}

    // ジョブ名と累計・シーズンの戦績情報を表示用の文字列にする
    private string GetResultInfoString(LeagueUtil.LeagueInspectionInfo inspectionInfo, int index) {
		string leagueResultInfo = string.Empty;

		string jobName = string.Empty;
		string pvpResultInfo = string.Empty;
		int jobId;

		// Without a result entry for this index, both record parts and the job name stay empty,
		// and only the fixed texts around empty brackets remain.
		if (inspectionInfo.leagueResultS != null && inspectionInfo.leagueResultS.Length > index && inspectionInfo.leagueResultS[index] != null) {

			// リーグアリーナの情報
			int win = inspectionInfo.leagueResultS[index].rankMatchSeasonWin;
			int lose = inspectionInfo.leagueResultS[index].rankMatchSeasonLose;
			int draw = inspectionInfo.leagueResultS[index].rankMatchSeasonDraw;
			// The season record is added whenever a result exists, even if the room detail is
			// missing.
			pvpResultInfo = string.Format("{0}\n{1}", StringTable.GetStringTable(StringTable.TableData.ID_4966), string.Format(StringTable.GetStringTable(StringTable.TableData.ID_4965), win, lose, draw));

			// ジョブ名とジョブの累計戦績情報
			if (inspectionInfo.roomDetailInfo.HasValue && inspectionInfo.roomDetailInfo.Value.playerInfoS.Length > index) {

				// 選択しているジョブ
				jobId = inspectionInfo.roomDetailInfo.Value.playerInfoS[index].feature_no;
				// The job ID comes from the player's feature_no. An unknown ID leaves the job name
				// empty.
				JobElement jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(jobId);
				if(jobInfo != null) {
					jobName = jobInfo.name;
				}

				// 累計戦績
				int totalWin = inspectionInfo.leagueResultS[index].rankMatchTotalWin;
				int totalLose = inspectionInfo.leagueResultS[index].rankMatchTotalLose;
				int totalDraw = inspectionInfo.leagueResultS[index].rankMatchTotalDraw;
				leagueResultInfo = string.Format("{0}\n{1}", StringTable.GetStringTable(StringTable.TableData.ID_4963), string.Format(StringTable.GetStringTable(StringTable.TableData.ID_4965), totalWin, totalLose, totalDraw));
			}
		}
		// Layout: a fixed prefix, the job name in brackets, a fixed suffix, a newline, then the
		// total record followed directly by the season record.
		return string.Format("{0}[{1}]{2}\n{3}{4}", StringTable.GetStringTable(StringTable.TableData.ID_100), jobName, StringTable.GetStringTable(StringTable.TableData.ID_2129), leagueResultInfo, pvpResultInfo);
	}
}
