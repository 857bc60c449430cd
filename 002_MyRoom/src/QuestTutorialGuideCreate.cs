using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト完了までの誘導を担当するクラス
/// </summary>
public class QuestTutorialGuideCreate : TutorialGuideCreate
{
    public const string TutorialQuestIdConstKey = "Guide.Quest.ID";
    private static List<int> tutorialQuestIds;

    protected QuestTutorialGuideCreate()
    {
    }

    /// <summary>
    /// Quest ID の譲歩が Quest 完了誘導のターゲットかを照合する
    /// </summary>
    /// <param name="questElement"> クエスト Element 情報 </param>
    /// <returns></returns>
    public static bool IsMatchTutorialQuest(QuestElement questElement)
    {
        // The id list is built once from constant data and cached for the whole run; later changes
        // to that data are not seen.
        if (tutorialQuestIds == null)
        {
            var all = GlobalResources.GLOBAL_RESOURCES.constData.FindList(TutorialQuestIdConstKey);
            tutorialQuestIds = new List<int>(all.Count);
            foreach (var c in all)
            {
                // Only the first value of each entry is read; empty or non-numeric values are
                // skipped.
                var val = c.value[0];
                int id;
                if (!string.IsNullOrEmpty(val) && int.TryParse(val, out id))
                {
                    tutorialQuestIds.Add(id);
                }
            }
        }

        // Exists does a linear search, which is fine for the small list this setting holds.
        return tutorialQuestIds.Exists(id => id == questElement.quest_id);
    }

    /// <summary>
    /// Quest 対象タップ誘導アニメーションを生成する
    /// </summary>
    /// <param name="position"> 生成位置 </param>
    /// <param name="parent"> 親オブジェクト </param>
    /// <returns></returns>
    public static GameObject CreateQuestTapGuide(Vector3 position, GameObject parent)
    {
        var wait       = 1.0f;
        var fingerTime = 0.8f;

        // The guide waits 1 second before starting and the finger motion lasts 0.8 seconds.
        return CreateTapGuide(position, wait, fingerTime, 0.0f, null, parent);
    }
}
