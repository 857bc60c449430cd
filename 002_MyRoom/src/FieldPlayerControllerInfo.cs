using System.Collections.Generic;

/// <summary>
/// Records the server sends about a field character: its abnormal conditions and its long-lasting
/// skills.
/// </summary>
public static class FieldPlayerControllerInfo
{
	/// <summary>
	/// Abnormal conditions, each as its remaining time in seconds (0 when not under it).
	/// </summary>
	public struct ConditionInfo
	{
		public float stun_restTime;
		public float poison_restTime;
		public float sleep_restTime;
		public float sick_restTime;
		public float silence_restTime;
		public float resistcond_restTime;
		public float antiHeal_restTime;
		public float frostbite_restTime;
		public float onDamage_restTime;

		/// <summary>Sealed skills: skill id to remaining time.</summary>
		public CompactDictionary<int, float> restrictSkill;

		public bool is_sealed_skill
		{
			get { return restrictSkill != null && restrictSkill.Count > 0; }
		}

		public float longest_restrict_skill_rest_time
		{
			get
			{
				float longest = 0f;
				if (restrictSkill != null)
				{
					foreach (KeyValuePair<int, float> pair in restrictSkill)
					{
						if (pair.Value > longest)
						{
							longest = pair.Value;
						}
					}
				}
				return longest;
			}
		}
	}

	/// <summary>
	/// A skill whose effect lasts: its skill element, where it was used, and when it ends (local clock).
	/// </summary>
	public class LongTimeSkillInfo
	{
		public int skillElemId;
		public float endTime;
		public UnityEngine.Vector3 pos;
	}
}
