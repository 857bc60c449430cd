// Stands in for the Unity engine: PlayerPrefs, kept in a file (PlayerPrefs.json) under
// Application.persistentDataPath and written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Stores each key as its kind and its invariant-culture text, loaded lazily from the file and
	/// reloaded when Application.persistentDataPath changes. Reading a key under another kind gives
	/// the default.
	/// </summary>
	public class PlayerPrefsException : Exception
	{
		public PlayerPrefsException(string error) : base(error) { }
	}

	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, string[]> s_Values;
		static string s_File;

		static Dictionary<string, string[]> Values
		{
			get
			{
				var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (s_Values == null || s_File != file)
				{
					s_File = file;
					s_Values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(file)) ?? new Dictionary<string, string[]>()
						: new Dictionary<string, string[]>();
				}
				return s_Values;
			}
		}

		static void Set(string key, string kind, string value)
		{
			lock (s_Lock) { Values[key] = new[] { kind, value }; Save(); }
		}
		static string Get(string key, string kind)
		{
			lock (s_Lock) return Values.TryGetValue(key, out var v) && v[0] == kind ? v[1] : null;
		}

		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "string", value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, "float") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;
		public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) { if (Values.Remove(key)) Save(); } }
		public static void DeleteAll() { lock (s_Lock) { Values.Clear(); Save(); } }
		public static void Save()
		{
			lock (s_Lock)
			{
				var values = Values;
				File.WriteAllText(s_File, JsonSerializer.Serialize(values));
			}
		}
	}
}
