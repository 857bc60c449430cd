/*
 * Plays a named animation on this NPC as a coroutine, borrowing the clip from the player's
 * animation when the NPC lacks it, then yields for at most half a second. It ends early without
 * playing anything when charAnim is missing, the name is empty, no clip is found or its length is
 * zero.
 */
using System.Collections;
using UnityEngine;

public partial class NPCController : FieldPlayerController {
	IEnumerator Motion (string mosion_name, bool wait_motion_play) {
		if (charAnim == null) {
			yield break;
		}

		if (string.IsNullOrEmpty (mosion_name) == true) {
			yield break;
		}

		string motion_name = string.Empty;
		float waitTime = 0.0f;
		WrapMode loopType = WrapMode.Default;
		// Looks for a state whose name matches exactly; motion_name stays empty when none matches,
		// which selects the borrowing branch below.
		foreach (AnimationState state in this.charAnim) {
			if (state.name != mosion_name) continue;
			motion_name = mosion_name;
			waitTime = state.length;
			loopType = state.wrapMode;
		}

		// 自身に無いモーションはプレイヤーのモーションを借りる
		if (motion_name == string.Empty) {
			// Object NPCs and LOD models never borrow clips, so an unknown name ends the coroutine
			// for them.
			if (isObjNPC == true || isLodModel == true) {
				yield break;
			}

			AnimationState playerState = PlayerController.inst.charAnim [mosion_name];
			if (playerState == null || playerState.clip == null) {
				yield break;
			}

			charAnim.AddClip (playerState.clip, mosion_name);
			motion_name = mosion_name;
			waitTime = playerState.length;
			loopType = playerState.wrapMode;
		}

		if (waitTime <= 0f) {
			yield break;
		}

		// The wait is capped, so a 3-second clip yields after 0.5 seconds while the clip keeps
		// playing.
		waitTime = Mathf.Min (0.5f, waitTime);
		charAnim.CrossFade (motion_name);

		// Queues the default clip behind the motion, so it plays once the motion ends.
		if (wait_motion_play == true || loopType == WrapMode.Once) {
			charAnim.CrossFadeQueued (charAnim.clip.name);
		}

		yield return new WaitForSeconds (waitTime);
	}
}
