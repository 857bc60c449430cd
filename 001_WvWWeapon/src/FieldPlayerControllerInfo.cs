using System;

/// <summary>
/// State of a character on the field as the map server pushes it.
/// </summary>
public static class FieldPlayerControllerInfo
{
	/// <summary>
	/// A skill with a long-lasting effect: the skill, when it ends on the local clock and where it
	/// was used.
	/// </summary>
	public struct LongTimeSkillInfo
	{
		public int skillElemId;
		public float endTime;
		public UnityEngine.Vector3 pos;
	}

	/// <summary>
	/// Seconds left of each status ailment, and the skills sealed with their seconds left.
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
		public CompactDictionary<int, float> restrictSkill;

		/// <summary>
		/// Whether any skill is sealed.
		/// </summary>
		public bool is_sealed_skill
		{
			get { return restrictSkill != null && restrictSkill.Count > 0; }
		}

		/// <summary>
		/// The longest time left of the sealed skills; 0 when none is sealed.
		/// </summary>
		public float longest_restrict_skill_rest_time
		{
			get
			{
				float longest = 0f;
				if (restrictSkill != null) {
					foreach (var pair in restrictSkill) {
						longest = Math.Max(longest, pair.Value);
					}
				}
				return longest;
			}
		}
	}
}
