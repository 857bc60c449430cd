// Stand-in for the shop web API (the AC shop, the paid shop and their gachas): each call is
// answered with the file of its name under the shop folder beside this program (plain data: no
// maintenance, available, the gachas and products listed there); a gacha's prize list is the
// prizes that the gacha's own entry in the AC shop's gacha list names; every purchase answers unpaid
// (the coin shortage code), as the billing stand-in does.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ShopApi
	{
		private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "shop");

		/// <summary>The file answering the call at this path (its posted parameters given), or null when the path names no shop call.</summary>
		public static byte[] Answer(string path, string posted)
		{
			if (path == "/ac/shop/gacha_prize_list.api")
			{
				string id = posted.Split('&').Select(p => p.Split('=')).Where(p => p[0] == "gacha_id").Select(p => p[1]).FirstOrDefault();
				JsonNode gacha = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, "ac", "shop", "gacha_detail_list.api"))).AsArray()
					.FirstOrDefault(g => g["gacha_id"].ToString() == id);
				return gacha == null ? null : Encoding.UTF8.GetBytes(gacha["gacha_prize"].ToJsonString());
			}
			string file = Path.GetFullPath(Path.Combine(Root, path.TrimStart('/')));
			if (!file.StartsWith(Root + Path.DirectorySeparatorChar) || !File.Exists(file))
			{
				return null;
			}
			return File.ReadAllBytes(file);
		}
	}
}
