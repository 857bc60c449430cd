/*
 * Reports purchases and gameplay milestones to AppsFlyer as rich events whose parameters are all
 * strings. The player fields come from PlayerController.inst and the account id from
 * Torrelix.Context.AlvotoAuthService. Some milestones also notify
 * Torrelix.Context.AlvotoPushService. Create places the component on a new GameObject as a
 * Norvelin, and Norvelin overrides six of the virtual methods with empty bodies. Calls to those
 * six on a created instance therefore send nothing, while SendTowerArrival still runs the base
 * version.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerService : MonoBehaviour
{
    private const string ALVOTO_ID = "ava_alvoto_id";
    private const string CHARA_NO = "ava_chara_no";
    private const string CHARA_LEVEL = "ava_chara_level";
    private const string CHARA_REBIRTH = "ava_chara_rebith";
    private const string CHARA_JOB = "ava_chara_job";
    private const string QUEST_ID = "ava_quest_id";
    private const string QUEST_ACCEPT = "ava_quest_accept";
    private const string QUEST_STOP = "ava_quest_stop";
    private const string QUEST_FINISH = "ava_quest_finish";

    public static AppsFlyerService Create()
    {
        AppsFlyerService res = null;
        var obj = new GameObject("AppsFlyerService");
        // Always attaches the Norvelin subclass, so every call goes through its overrides rather
        // than the base methods.
        res = obj.AddComponent<Norvelin>();
        return res;
    }

    /// <summary>
    /// Leaves SendTowerArrival and createConversionDataListener as inherited, so only those two
    /// keep base behaviour on this type.
    /// </summary>
    protected class Norvelin : AppsFlyerService
    {
        /// <summary>
        /// Unity invokes Start once before the first frame, and this empty override means
        /// AppsFlyer.init is not called for this instance.
        /// </summary>
        public override void Start()
        {
        }

        public override void SendPurchase(double price, string contentType, string contentId, string currency)
        {
        }

        public override void SendQuestFinish(int questId)
        {
        }

        public override void SendTutorialFinish()
        {
        }

        public override void SendTowerFirstArrival()
        {
        }

        public override void SendDashQuestFinish()
        {
        }
    }

    public virtual void Start()
    {
        // Returns before SDK initialisation when the platform data sets IgnoreAppsFlyer.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreAppsFlyer)
        {
            return;
        }
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "YOUR_APPSFLYER_APP_ID");
    }

    public virtual void SendPurchase(double price, string contentType, string contentId, string currency)
    {
        // price.ToString() formats with the current culture, so 1.5 can arrive as "1,5" on some
        // device locales.
        AppsFlyer.trackRichEvent("trackRichEvent", new Dictionary<string, string>
        {
            ["af_price"] = price.ToString(),
            ["af_content_type"] = contentType,
            ["af_content_id"] = contentId,
            ["af_currency"] = currency,
        });
    }

    public virtual void SendQuestFinish(int questId)
    {
        var player = PlayerController.inst;
        // Unity's implicit bool conversion is false both for null and for a destroyed
        // PlayerController, so the event is skipped in either case.
        if (!(bool)player)
        {
            return;
        }
        var status = player.playerStatus;
        if (status == null)
        {
            return;
        }
        // For example, quest 12 finished at level 30 with 2 rebirths and featureNo 4 sends "12",
        // "30", "2" and "4" under the four keys.
        AppsFlyer.trackRichEvent("ava_quest_finish", new Dictionary<string, string>
        {
            ["ava_quest_id"] = questId.ToString(),
            ["ava_chara_level"] = status.level.ToString(),
            ["ava_chara_rebith"] = status.reincarnationCount.ToString(),
            ["ava_chara_job"] = status.featureNo.ToString(),
        });
    }

    public virtual void SendTutorialFinish()
    {
        var player = PlayerController.inst;
        // The push notification is sent before the player check, so it goes out even when no
        // player exists, while the AppsFlyer event does not.
        Torrelix.Context.AlvotoPushService.TutorialFinish();
        if(!(bool)player)
        {
            return;
        }
        AppsFlyer.trackRichEvent("ava_story_end", new Dictionary<string, string>()
        {
            ["ava_alvoto_id"] = Torrelix.Context.AlvotoAuthService.garnorexID,
            ["ava_chara_no"] = player.playerStatus.charaNo.ToString()
        });
    }

    public virtual void SendTowerFirstArrival()
    {
        var player = PlayerController.inst;
        if (!(bool)player)
        {
            return;
        }
        AppsFlyer.trackRichEvent("ava_1st_tower_arrival", new Dictionary<string, string>
        {
            ["ava_alvoto_id"] = Torrelix.Context.AlvotoAuthService.garnorexID,
            ["ava_chara_no"] = player.playerStatus.charaNo.ToString()
        });
        // Unlike SendTutorialFinish, the push notification here runs only after a player was found
        // and the event was sent.
        Torrelix.Context.AlvotoPushService.TowerFirstArrival();
    }

    public virtual void SendDashQuestFinish()
    {
        var player = PlayerController.inst;
        if (!(bool)player)
        {
            return;
        }
        AppsFlyer.trackRichEvent("ava_dash_quest", new Dictionary<string, string>()
        {
            ["ava_alvoto_id"] = Torrelix.Context.AlvotoAuthService.garnorexID,
            ["ava_chara_no"] = player.playerStatus.charaNo.ToString()
        });
        Torrelix.Context.AlvotoPushService.DashQuestFinish();
    }

    public virtual void SendTowerArrival(int floor)
    {
        var player = PlayerController.inst;
        if (!(bool)player)
        {
            return;
        }

        // The floor number is built into the event name, so floor 5 sends
        // "ava_achieve_tower_floor_5" and each floor is a distinct event.
        AppsFlyer.trackRichEvent(string.Format("ava_achieve_tower_floor_{0}", floor), new Dictionary<string, string>()
        {
            ["ava_alvoto_id"] = Torrelix.Context.AlvotoAuthService.garnorexID,
            ["ava_chara_no"] = player.playerStatus.charaNo.ToString()
        });
    }

    /// <summary>
    /// An empty virtual hook; neither this class nor Norvelin puts any code in it.
    /// </summary>
    protected virtual void createConversionDataListener()
    {
    }
}
