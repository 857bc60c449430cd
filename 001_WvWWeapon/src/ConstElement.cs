using UnityEngine;

public class ConstElement {
		/// <summary>Name of the row whose first value is the MainTowerTransportData shop of the monster book's fields (the same row MobListAcquisiton reads).</summary>
		public const string DEFAULT_PARAMETER_KEY = "global_post_ac_shop_no";

		public string const_name;
		public string[] value;

		public ConstElement()
		{
			const_name = string.Empty;
			// Always three slots; the loader reads exactly three strings into every row.
			value = new string[ 3 ];
		}
}
