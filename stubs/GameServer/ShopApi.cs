// Stand-in for the shop web API (the AC shop, the paid shop and their gachas): each call is
// answered with the file of its name under the shop folder beside this program (plain data: no
// maintenance, available, the gachas and products listed there); every purchase answers unpaid
// (the coin shortage code), as the billing stand-in does.
using System;
using System.IO;

namespace GameServer
{
	public static class ShopApi
	{
		private static readonly string Root = Path.Combine(AppContext.BaseDirectory, "shop");

		/// <summary>The file answering the call at this path, or null when the path names no shop call.</summary>
		public static byte[] Answer(string path)
		{
			string file = Path.GetFullPath(Path.Combine(Root, path.TrimStart('/')));
			if (!file.StartsWith(Root + Path.DirectorySeparatorChar) || !File.Exists(file))
			{
				return null;
			}
			return File.ReadAllBytes(file);
		}
	}
}
