/*
 * Resolves the network, field-player and effect managers, from SceneManager when it exists or by
 * component search otherwise, then sets up shadow, ground-check and hide state for this player.
 */
using UnityEngine;

public partial class FieldPlayerController : MonoBehaviour
{
	protected void StartSequential_FPC()
	{
		if (isCancelStart) return;

		if (SceneManager.inst != null)
			netManager = SceneManager.netManager;
		else
			netManager = CommonUtilBase.FindUnityComponent<NetManager>();

		if (SceneManager.inst != null)
		{
			fldPlManager = SceneManager.fieldPlayerManager;
			effManager = SceneManager.effectManager;
		}
		else
		{
			fldPlManager = CommonUtilBase.FindUnityComponent<FieldPlayerManager>();
			effManager = CommonUtilBase.FindUnityComponent<EffectManager>();
		}

		IsHitEffectAnim = false;

		if (charCtrl == null)
			charCtrl = this.GetComponent<CharacterController>();

		// PuzzleHero players stop here, with no shadow, ground-check or hide setup.
		if (fieldPlayer.playerType == GameConstants.PlayerType.PuzzleHero)
			return;

		if (!isObjNPC)
			shadowObj = EffectManager.SetShadowObject(this.gameObject);

		if (!isOwnPC)
		{
			// Even counter values turn ground calculation on and odd ones off, so successive calls
			// alternate.
			isCalcGround = (st_calc_ground & 1) == 0;
			st_calc_ground++;
		}

		// Uses the server's hidding value when it is set, otherwise hides only while hide_restTime
		// is above zero.
		set_finalStatus_hidding(serverStatus.hidding ?? buf.hide_restTime > 0);

		if (isHiding)
			ChangeModelRendererForHide(true);
	}
}
