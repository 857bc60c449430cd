/*
 * Read-only holder for an inspector-set time in seconds and a set of Animation components; it runs
 * no logic of its own.
 */
using UnityEngine;

public class SyncTimeAnimation : MonoBehaviour
{
	[SerializeField()] private float _timeSec;

	public float timeSec { get { return _timeSec; } }

	[SerializeField()] private Animation[] _animations;

	public Animation[] animations { get { return _animations; } }

}
