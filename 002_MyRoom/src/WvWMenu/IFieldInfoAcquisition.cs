/*
 * Gives the login field number and per-field info looked up by number, refreshed by a
 * callback-taking coroutine.
 */
namespace WvWMenu
{
	using System;

	//----<<インターフェース>>-----
	public interface IFieldInfoAcquisition
	{
		//===<<プロパティ>>===
		int login_field_no{get;}

		//===<<パブリック関数>>===
		FieldInfo GetFieldInfo(int field_no);
		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
