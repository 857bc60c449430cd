// Stand-in for the SMS carry-over service's pages (the sign-in's SMS host, GAME_SMS_HOST), which the
// game opens in its web view with a form post (auth.SMSAuth): the calling page, where a phone that
// holds an account carries it over, takes any phone at once and sends the view on to the page's
// return, the account's passcode (uuidauth://at=...); the register page shows its phone form and
// returns nothing (the player closes it).
using System;

namespace GameServer
{
	public static class SmsAuth
	{
		/// <summary>The return address the page sends the view on to, or null when it sends it
		/// nowhere; page is false when the path is no SMS page.</summary>
		public static string Answer(string path, string body, Account account, out bool page)
		{
			page = path == "/sms/prepare/";
			if (!page || !Array.Exists(body.Split('&'), field => field == "method_type_code=calling"))
			{
				return null;
			}
			return "uuidauth://at=" + account.Passcode + "&platform_code=android&auth_type_code=sms";
		}
	}
}
