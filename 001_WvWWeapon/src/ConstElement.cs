using UnityEngine;

public class ConstElement {
		public string const_name;
		public string[] value;

		public ConstElement()
		{
			const_name = string.Empty;
			// Always three slots; the loader reads exactly three strings into every row.
			value = new string[ 3 ];
		}
}
