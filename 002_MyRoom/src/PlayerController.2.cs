using UnityEngine;
using ExitGames.Client.Photon;

public partial class PlayerController : FieldPlayerController
{
    protected override void Awake()
    {
        // Base setup runs first so the fields set below are not overwritten by it.
        base.Awake();

        isCancelStart = true;

        isOwnPC = true;

        condition_manager = new PlayerConditionManager();

        autoGuideController = gameObject.AddComponent<Torrelix.AutoGuide.AutoGuidePlayerController>();

        ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find("cooltimeadjust");
        if(ce != null)
        {
            // Only the first entry of the "cooltimeadjust" value is read, and float.Parse throws
            // on a non-numeric string; if the element is absent, the rate keeps its prior value.
            COOLTIME_ADJUST_RATE = float.Parse(ce.value[0]);
        }
    }

    void SequentialAwake()
    {
        inst = this;

        //玩家状态
        playerStatus = new PlayerStatus();


		// GetInt returns 0 when the key was never saved, so a first run gets the style whose value
		// is 0.
		OptionControlSettingWindow.BattleStyleNum battleStyle = (OptionControlSettingWindow.BattleStyleNum)PlayerPrefs.GetInt(GameLocalSaveData.BATTLE_STYLE);

		SetControlSetting(battleStyle == OptionControlSettingWindow.BattleStyleNum.SUPPORT);


        SceneManager.soundManager.audioListenerTransform = this.transform;

        // The player's FieldPlayer (the scene's reference) takes this controller as its own.
        fieldPlayer.Init(this);

    }

    // The base Start is cancelled; setup waits until the game reports its init has finished, as
    // ShortCutManager's does, and runs once.
    void Update()
    {
        if (!b_init && GameSystemBase.isInitFinished)
        {
            b_init = true;
            SequentialAwake();
        }
    }
}
