namespace Torrelix
{
	/// <summary>
	/// Named keys whose text is their own name, as the callers cast them to string (a status
	/// effect's key in StatusEffectData).
	/// </summary>
	public sealed class EnumTable
	{
		public static readonly EnumTable SkillBoostStatusEffect = new EnumTable(nameof(SkillBoostStatusEffect));

		private readonly string name;

		private EnumTable(string name)
		{
			this.name = name;
		}

		public static explicit operator string(EnumTable entry)
		{
			return entry.name;
		}
	}
}
