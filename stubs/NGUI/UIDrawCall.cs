// Stands in for NGUI's UIDrawCall: here only its clipping modes, which a UIPanel names.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
