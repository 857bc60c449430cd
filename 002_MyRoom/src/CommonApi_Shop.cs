using UnityEngine;
using System;
using KeyValue = System.Collections.Generic.KeyValuePair<string, string>;


/// <summary>
/// 共通API定義
/// ショップコース変更操作
/// </summary>
public partial class CommonApi : CommonUtil
{
	/// <summary>
	/// ショップコース変更
	/// </summary>
	/// <param name="change_type">商品番号</param>
	/// <param name="course_size_type">コースサイズの商品番号</param>
	/// <param name="dst">応答ハンドラー</param>
	public static void SendShopCourseAffect(int change_type, int course_size_type, Action<ServerApiResult> dst)
	{
		// The two product numbers are sent in the order change_type, course_size_type.
		CommonUtil.PacketEmitStandby<ShopCourseAffectResponse>("shop_course_affect", new string[] { change_type.ToString(), course_size_type.ToString() }, (obj) => { dst(obj.result); }, (e) => { return null; });
	}
}
