// Stands in for Photon PUN classic: Photon.MonoBehaviour, the base of scripts that receive PUN's
// callbacks; each instance is known to the handler that delivers them.
using System.Collections.Generic;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();

		public MonoBehaviour()
		{
			s_All.Add(this);
		}

		/// <summary>The instances not yet destroyed.</summary>
		internal static MonoBehaviour[] Live()
		{
			s_All.RemoveAll(b => b == null);
			return s_All.ToArray();
		}
	}
}
