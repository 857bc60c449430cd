// Stands in for the XignCode anti-cheat SDK: XignCode.Instance.GetCookieCode(seed), which answers a
// server's seed with the cookie that proves the client is guarded. No guard runs here: the cookie
// is the seed's SHA-256 in hex, so the same seed always gives the same cookie.
using System.Security.Cryptography;
using System.Text;

public class XignCode
{
	public static readonly XignCode Instance = new XignCode();

	public string GetCookieCode(string seed)
	{
		return System.Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(seed ?? string.Empty)));
	}
}
