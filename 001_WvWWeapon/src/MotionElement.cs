using System.Collections.Generic;

/// <summary>
/// A motion: its animation, voice and gravity settings, and the moves made while it plays.
/// </summary>
public class MotionElement
{
	public string mot_anim_name;
	public string prefab_path_anim_name;
	public string voiceType;
	public float voiceStartTime;
	public bool gravityDisable;
	public bool fullStopGravity;
	public List<MotionMoveElement> mot_move = new List<MotionMoveElement>();
}
