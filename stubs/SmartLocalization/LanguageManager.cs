// Stands in for SmartLocalization's LanguageManager: the text of each key in the current language,
// read from the language's .resx table (a TextAsset under Resources, SmartLocalizationLanguage/
// Language.<culture>, else the default SmartLocalizationLanguage/Language).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager s_Instance;

		public static LanguageManager Instance
		{
			get { return s_Instance ?? (s_Instance = new LanguageManager()); }
		}

		readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();

		LanguageManager()
		{
			var asset = Resources.Load<TextAsset>("SmartLocalizationLanguage/Language." + CultureInfo.CurrentUICulture.Name);
			if (asset == null || string.IsNullOrEmpty(asset.text))
				asset = Resources.Load<TextAsset>("SmartLocalizationLanguage/Language");
			if (asset == null || string.IsNullOrEmpty(asset.text)) return;
			try
			{
				foreach (var data in XDocument.Parse(asset.text).Root.Elements("data"))
				{
					var name = (string)data.Attribute("name");
					if (name != null) m_Texts[name] = (string)data.Element("value") ?? string.Empty;
				}
			}
			catch (XmlException e)
			{
				Debug.LogError("SmartLocalization: the language table is not a .resx file: " + e.Message);
			}
		}

		/// <summary>The text of the key, or null when the table has no such key.</summary>
		public string GetTextValue(string key)
		{
			string text;
			return key != null && m_Texts.TryGetValue(key, out text) ? text : null;
		}
	}
}
