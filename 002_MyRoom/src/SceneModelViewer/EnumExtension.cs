/*
 * Extension returning true only when every bit of flag is set in self.
 */
using System;

namespace SceneModelViewer
{
	public static class EnumExtension
	{
		public static bool HasFlag(this Enum self, Enum flag)
		{
			var a = Convert.ToUInt64(self);
			var b = Convert.ToUInt64(flag);
			return (a & b) == b;
		}
	}
}
