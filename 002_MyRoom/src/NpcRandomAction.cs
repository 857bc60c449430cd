/*
 * Makes an NPC play a random extra animation clip and then return to its default clip. Start
 * builds the candidate list from the Animation component, leaving out the default clip and any
 * names passed to SetNpcElement, so SetNpcElement has to run before Start. FixedUpdate then picks
 * a clip and schedules the next pick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NpcRandomAction : MonoBehaviour
{
	private static System.Random rnd;

	private float m_nextActionTime;

	private string[] m_actionMotionNames;

	private string[] excludeMotionNames;

	private void Start()
	{
		if (rnd == null)
		{
			rnd = new System.Random();
		}
		// The first action waits 5 to 15 seconds, because NextDouble returns a value in [0,1): a
		// draw of 0.3 gives 8 seconds.
		float num = (float)(rnd.NextDouble() * 10.0 + 5.0);
		m_nextActionTime = Time.fixedTime + num;
		List<string> list = new List<string>();
		if (GetComponent<Animation>() != null)
		{
			foreach (AnimationState state in GetComponent<Animation>())
			{
				if (state.name != GetComponent<Animation>().clip.name && !Array.Exists(excludeMotionNames, (string item) => state.name == item))
				{
					list.Add(state.name);
				}
			}
		}
		m_actionMotionNames = list.ToArray();
	}

	private void FixedUpdate()
	{
		if (m_actionMotionNames.Length <= 0 || !(Time.fixedTime > m_nextActionTime))
		{
			return;
		}
		int motionIndex = rnd.Next(m_actionMotionNames.Length);
		string text = m_actionMotionNames[motionIndex];
		GetComponent<Animation>().CrossFade(text);
		GetComponent<Animation>().CrossFadeQueued(GetComponent<Animation>().clip.name);
		float waitSeconds = (float)(rnd.NextDouble() * 10.0 + 5.0);
		// The gap is counted from the end of the chosen clip: a 2 s clip and a 7 s draw put the
		// next pick 9 s later.
		m_nextActionTime = Time.fixedTime + waitSeconds + GetComponent<Animation>()[text].length;
	}

	public void SetNpcElement(params string[] obj)
	{
		excludeMotionNames = obj;
	}
}
