/*
 * Saves any BinaryFormatter-serializable object to PlayerPrefs as a Base64 string under a key, and
 * reads it back. Save returns false if PlayerPrefs throws PlayerPrefsException. Load returns
 * default(T) when the key is absent.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using UnityEngine;

public class PrefsSerialize
{
	public static bool Save<T>(string prefKey, T serializableObject)
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		binaryFormatter.Serialize(memoryStream, serializableObject);
		string value = Convert.ToBase64String(memoryStream.ToArray());
		try
		{
			PlayerPrefs.SetString(prefKey, value);
		}
		catch (PlayerPrefsException)
		{
			return false;
		}
		return true;
	}

	public static T Load<T>(string prefKey)
	{
		T result = default(T);
		if (!PlayerPrefs.HasKey(prefKey))
		{
			return result;
		}
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		string s = PlayerPrefs.GetString(prefKey);
		MemoryStream serializationStream = new MemoryStream(Convert.FromBase64String(s));
		// The cast throws if the stored object is not a T.
		return (T)binaryFormatter.Deserialize(serializationStream);
	}
}
