// Stand-in for the account service and the auth service that the sign-in (GarnorexAuth.Norvelin)
// calls: any account and password sign in. POST login/register take {"gameid":..,"data":..} with
// the data AES-wrapped as AESHelper.Encrypt writes it, and answer {"data":..} wrapped as
// AESHelper.Decrypt reads it, holding the account's userid and a token made from the request;
// GET getAuth answers a token made from the request's hash header, GET getAsoid the account ID
// made from the token in the at header.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public static class SignIn
	{
		/// <summary>The reply text for a sign-in path, or null when the path is not one.</summary>
		public static string Answer(string path, IDictionary<string, string> headers, string body)
		{
			string value;
			switch (path)
			{
				case "/login":
				case "/register":
					return Login(body);
				case "/getAuth":
					return headers.TryGetValue("hash", out value) ? Digest("auth:" + value) : null;
				case "/getAsoid":
					return headers.TryGetValue("at", out value) ? Digest("id:" + value).Substring(0, 16) : null;
			}
			return null;
		}

		private static string Login(string body)
		{
			try
			{
				var request = MiniJSON.Json.Deserialize(body) as Dictionary<string, object>;
				var data = MiniJSON.Json.Deserialize(Crypt(request["data"].ToString(), 32, false)) as Dictionary<string, object>;
				string user = data["userid"].ToString();
				var reply = new Dictionary<string, object>
				{
					{ "userid", user },
					{ "token", Digest("token:" + user + ":" + data["userpwd"] + ":" + request["gameid"]) },
				};
				return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", Crypt(MiniJSON.Json.Serialize(reply), 16, true) } });
			}
			catch (Exception)
			{
				// 109: the posted JSON is wrong or incomplete.
				return "{\"errcode\":109}";
			}
		}

		// AES/ECB with the first keyLength bytes of AESHelper's key: its Encrypt uses all 32, its
		// Decrypt the first 16.
		private static string Crypt(string text, int keyLength, bool encrypt)
		{
			string key = (string)typeof(AESHelper).GetField("key", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			using (var aes = Aes.Create())
			{
				aes.Key = Encoding.UTF8.GetBytes(key.Substring(0, keyLength));
				if (encrypt)
				{
					return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
				}
				return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromBase64String(text), PaddingMode.PKCS7));
			}
		}

		private static string Digest(string text)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}
	}
}
