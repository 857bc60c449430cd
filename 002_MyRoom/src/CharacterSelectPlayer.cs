/*
 * Character-select player model: Start runs Init and recenters the shadow. ChangeSheatheState
 * plays the standby motion between two sheathe toggles, then records the character as sheathed.
 */
using UnityEngine;

/// <summary>
/// キャラクター選択画面に配置する
/// プレイヤーキャラクターの挙動を管理
/// </summary>
public class CharacterSelectPlayer : FieldPlayerController
{
    protected override void Start()
    {
		Init();
		
        if( shadowObj) shadowObj.transform.localPosition = Vector3.zero;
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
    }

    /// <summary>
    /// 抜刀状態変更アニメ
    /// </summary>
    public void ChangeSheatheState()
    {
        SheatheWeapon(true);

        AnimPlayWrapper(GetSysMotion(ActionAnimationType.Standby));
        SheatheWeapon(false);
        isSheathe = true;

        isSheathMotion = false;
    }
}
