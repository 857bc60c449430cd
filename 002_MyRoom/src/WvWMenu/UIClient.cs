/*
 * FieldInfo is a plain record of one field's force, occupation object and player counts. UIClient
 * starts the menu: it builds the menu and rank operation sets and hands them to a factory that
 * holds dst as its finished callback. It resets the connect counter and opens the force status
 * window as the first screen.
 */
using System;
using UnityEngine;

namespace WvWMenu {
public class FieldInfo {
	public int	field_no;
	public int	force_no;
	public string	occupation_object_name = "";
	public int	occupation_object_hp;
	public int	red_player_count;
	public int	blue_player_count;
	public int	green_player_count;
	public int	player_count;
}

public class UIClient {
	public UIClient ()
	{}

	public void Start (Action dst)
	{
		var	operations = new Operations ();
		operations.CreateOperations (new OperationFactory ());
		var	wvw_rank_operations = new WvWRank.Operations ();
		wvw_rank_operations.CreateOperations (new WvWRank.OperationFactory ());

		var	factory = new UIFactory (dst);
		factory.operations = operations;
		factory.wvw_rank_operations = wvw_rank_operations;

		// The counter is reset before the first window opens.
		ConnectCounter.GetInstance ().ResetCount ();

		factory.CreateForceStatusWindow ();
	}
}
} // WvWMenu
