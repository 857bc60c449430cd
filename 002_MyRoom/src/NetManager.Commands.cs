/*
 * DoCommand runs the text commands NetManager receives. It maps each command string to a case
 * index through a lookup table built on first use, reads the string arguments by position, and
 * applies the effect to field players, portals, NPCs, league dialogs or the UI. Several strings
 * share an index, so different commands reach the same case; a null or unknown command returns
 * with no effect. Most cases that target a player look up a seat number from the first argument
 * and skip the command when no player sits there. The guild-removal dialog hides the main UI and
 * relies on OnGuildRemovedWindowClosed to show it again, and DoSystemNotifyChatLog formats a
 * string-table entry into the chat log.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static Module;

public partial class NetManager : MonoBehaviour {

	/// <summary>
	/// Maps each command string to its case index in DoCommand. It is static, so every instance
	/// shares it, and it is filled once, on the first call with a non-null command. Dictionary.Add
	/// throws on a duplicate key, so each key string must be unique even where the indexes repeat.
	/// </summary>
	private static Dictionary<string,int> commandIndexTable;

	/// <summary>
	/// ギルド除名の通知ウィンドウを閉じたら、開く前に隠したメインUIを戻す
	/// </summary>
	private void OnGuildRemovedWindowClosed(bool result){
		// The bool result is ignored; closing the window always restores the UI that case 66 hid.
		UIManager.MainUIVisible=true;
	}

	/// <summary>
	/// Runs one command with its positional string arguments. int.Parse, float.Parse and long.Parse
	/// throw on malformed text, and most cases index argS directly, so the caller must supply as
	/// many arguments as the chosen case reads.
	/// </summary>
	private void DoCommand(string command,string[] argS){
		if(command==null)return;

		if(commandIndexTable==null){
			// Exactly 80 entries are added below, which matches the initial capacity.
			Dictionary<string,int> table=new Dictionary<string,int>(80);
			table.Add(gxp<string>(2304638317),0);
			table.Add(gxm<string>(3248598284),1);
			table.Add(gxo<string>(3817662513),2);
			table.Add(gxl<string>(1063009804),3);
			table.Add(gxm<string>(2415410017),4);
			// Five keys share index 4, and case 4 compares the command again to tell one of them
			// apart.
			table.Add(gxm<string>(1462781285),4);
			table.Add(gxm<string>(3969535208),4);
			table.Add(gxn<string>(1618536765),4);
			table.Add(gxo<string>(2629630155),4);
			table.Add(gxl<string>(3665392454),5);
			table.Add(gxp<string>(281700652),6);
			table.Add(gxp<string>(2681608193),7);
			table.Add(gxm<string>(2532454108),8);
			table.Add(gxl<string>(3940445249),9);
			table.Add(gxl<string>(2163220984),10);
			table.Add(gxm<string>(376832458),11);
			table.Add(gxl<string>(1972807808),12);
			table.Add(gxm<string>(1797637554),13);
			table.Add(gxl<string>(2120849241),14);
			table.Add(gxp<string>(2689130423),15);
			table.Add(gxo<string>(2049233214),16);
			table.Add(gxp<string>(3952503593),17);
			table.Add(gxn<string>(231510423),18);
			table.Add(gxm<string>(2031725736),18);
			table.Add(gxl<string>(1084143742),19);
			table.Add(gxo<string>(3602700683),20);
			table.Add(gxm<string>(3335486741),21);
			table.Add(gxo<string>(796712307),22);
			table.Add(gxl<string>(703317390),23);
			table.Add(gxn<string>(925023594),24);
			table.Add(gxl<string>(978370185),26);
			table.Add(gxm<string>(2616946191),27);
			table.Add(gxp<string>(1537551592),28);
			table.Add(gxl<string>(2311366284),29);
			// These indexes come from fields rather than literals, so the field values decide
			// which case these keys reach.
			table.Add(gxn<string>(3235406079),packetQueueWarningThreshold);
			table.Add(gxo<string>(3000807559),31);
			table.Add(gxo<string>(1640805737),32);
			table.Add(gxm<string>(1648041455),33);
			table.Add(gxp<string>(2671578553),34);
			table.Add(gxp<string>(903357597),35);
			table.Add(gxn<string>(3543191460),36);
			table.Add(gxp<string>(1661882981),37);
			table.Add(gxp<string>(413554271),mobDispMaxCount);
			table.Add(gxp<string>(4188629321),38);
			table.Add(gxl<string>(2290232346),39);
			table.Add(gxm<string>(3302934733),40);
			table.Add(gxl<string>(3559618897),41);
			table.Add(gxn<string>(279487774),42);
			table.Add(gxm<string>(1147313083),43);
			table.Add(gxp<string>(2805939582),44);
			table.Add(gxp<string>(1037718626),45);
			table.Add(gxl<string>(1401568280),46);
			table.Add(gxm<string>(2451074088),47);
			table.Add(gxn<string>(3031543910),48);
			table.Add(gxn<string>(2927620698),49);
			table.Add(gxp<string>(276685832),50);
			table.Add(gxo<string>(4167343734),51);
			table.Add(gxp<string>(4066805342),52);
			table.Add(gxo<string>(1425843907),53);
			table.Add(gxo<string>(4210336100),53);
			table.Add(gxo<string>(2828838095),54);
			table.Add(gxl<string>(576513762),55);
			table.Add(gxm<string>(272952308),56);
			table.Add(gxm<string>(1827077499),57);
			table.Add(gxn<string>(4144734184),58);
			table.Add(gxp<string>(177428543),59);
			table.Add(gxn<string>(3784987197),60);
			table.Add(gxn<string>(954988652),61);
			table.Add(gxn<string>(2883627602),62);
			table.Add(gxp<string>(3711363045),63);
			table.Add(gxl<string>(364966648),64);
			table.Add(gxo<string>(3124814320),65);
			table.Add(gxo<string>(1764812498),66);
			table.Add(gxn<string>(4010752675),67);
			table.Add(gxp<string>(1893332940),68);
			table.Add(gxp<string>(3156706110),69);
			table.Add(gxm<string>(2161933768),70);
			table.Add(gxl<string>(1295898590),71);
			table.Add(gxo<string>(3768927854),72);
			table.Add(gxl<string>(3030751112),73);
			// The field is assigned only after every Add succeeds. If an Add throws, the field
			// stays null and the next call rebuilds the table from the start.
			commandIndexTable=table;
		}

		int index;
		if(!commandIndexTable.TryGetValue(command,out index))return;

		switch(index){
		// Keys mapped to 0 are recognised but have no effect.
		case 0:
			return;
		case 1:{
			// argS[0] is the seat to change and argS[1] the new owner seat; both are cast straight
			// to SeatNo.
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.fieldPlayer.ownerSeatId=(SeatNo)int.Parse(argS[1]);
			return;
		}
		case 2:
			if(GuildGarageManager.m_inst!=null)GuildGarageManager.m_inst.GarageChangeTask();
			return;
		case 3:
			if(PlayerController.inst!=null)PlayerController.inst.GuildInfoUpdate();
			return;
		case 4:{
			// Arguments are team, seat, origin x/y/z and skill id, then an optional direction
			// x/y/z starting at argS[7]. argS[6] is never read, and the direction defaults to
			// Vector3.forward.
			GameConstants.TeamType team=(GameConstants.TeamType)int.Parse(argS[0]);
			SeatNo seat=(SeatNo)int.Parse(argS[1]);
			Vector3 position=new Vector3(float.Parse(argS[2]),float.Parse(argS[3]),float.Parse(argS[4]));
			SkillElement skill=GlobalResources.GLOBAL_RESOURCES.skillData.find(int.Parse(argS[5]));
			Vector3 direction=argS.Length>=8? new Vector3(float.Parse(argS[7]),float.Parse(argS[8]),float.Parse(argS[9])) : Vector3.forward;
			FieldPlayerController attacker=null;
			// Only one of the five keys mapped to this case looks up the seat as an attacker; the
			// others spawn the collisions with no attacker.
			if(command==gxm<string>(1462781285))attacker=FieldPlayerManager.inst.GetFieldPlayerBySeatId(seat);
			if(skill!=null){
				// The origin is passed both as the start and as the aim point, so the collisions
				// appear where they start.
				CommonApi.GenerateSkillAttackCollisions(GameSystem.inst.attackCollisionManager,0,team,seat,attacker==null? null : attacker.fieldPlayer,skill,Time.time,null,true,position,1.0f,position,direction,null,null);
			}
			return;
		}
		case 5:{
			GameConstants.TeamType team=(GameConstants.TeamType)int.Parse(argS[0]);
			SeatNo seat=(SeatNo)int.Parse(argS[1]);
			Vector3 position=new Vector3(float.Parse(argS[2]),float.Parse(argS[3]),float.Parse(argS[4]));
			// argS[5] is a target seat whose position becomes the aim point. argS[7] is skipped,
			// and an optional direction starts at argS[8].
			SeatNo targetSeat=(SeatNo)int.Parse(argS[5]);
			SkillElement skill=GlobalResources.GLOBAL_RESOURCES.skillData.find(int.Parse(argS[6]));
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId(targetSeat);
			// With no target and no explicit direction, the direction falls back to Vector3.zero.
			Vector3 targetForward=target!=null? target.transform.forward : Vector3.zero;
			Vector3 direction=argS.Length>=9? new Vector3(float.Parse(argS[8]),float.Parse(argS[9]),float.Parse(argS[10])) : targetForward;
			if(skill!=null){
				if(target!=null){
					CommonApi.GenerateSkillAttackCollisions(GameSystem.inst.attackCollisionManager,0,team,seat,null,skill,Time.time,null,true,position,1.0f,target.transform.position,direction,null,null);
				}else{
					// With no target, the origin itself is used as the aim point.
					CommonApi.GenerateSkillAttackCollisions(GameSystem.inst.attackCollisionManager,0,team,seat,null,skill,Time.time,null,true,position,1.0f,position,direction,null,null);
				}
			}
			return;
		}
		case 6:{
			ServerApiResult result=(ServerApiResult)int.Parse(argS[0]);
			// On OK, argS[1] is an item id and argS[2] is text appended to the message. Any other
			// result shows the result's enum text.
			if(result==ServerApiResult.GAMEAPIRESULT_OK){
				ItemElement item=GlobalResources.GLOBAL_RESOURCES.itemData.find(int.Parse(argS[1]));
				// When the item lookup gives null, a fixed placeholder string is shown instead of
				// the item name.
				CommonUtilBase.StartCoroutine(CommonApiBase.MessageBoxStart(gxl<string>(3496217083)+(item==null? gxl<string>(2946630828) : item.jpName)+gxm<string>(1875310201)+argS[2],false));
			}else{
				CommonUtilBase.StartCoroutine(CommonApiBase.MessageBoxStart(gxm<string>(3933871137)+result,false));
			}
			return;
		}
		case 7:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null){
				float walkRate=float.Parse(argS[1]);
				// The raw rest time is divided by displayPriorityOverThreshold; the walk rate is
				// passed unchanged.
				float restTime=float.Parse(argS[2])/displayPriorityOverThreshold;
				target.SetBuf_HideRestTimeWalkRate(walkRate,restTime);
			}
			return;
		}
		case 8:{
			// Each optional group is read only when enough arguments exist: position needs 3,
			// portal number 4, exit position 7 and portal type 9, and argS[7] is never read. For
			// example, four arguments give a position and a portal number, a null exit and type 0.
			Vector3 position=argS.Length>2? new Vector3(float.Parse(argS[0]),float.Parse(argS[1]),float.Parse(argS[2])) : Vector3.zero;
			int portalNo=argS.Length>3? int.Parse(argS[3]) : 0;
			Vector3? exitPosition=argS.Length>6? (Vector3?)new Vector3(float.Parse(argS[4]),float.Parse(argS[5]),float.Parse(argS[6])) : null;
			int portalType=argS.Length>8? int.Parse(argS[8]) : 0;
			// While CDgnController.m_inst is set, a challenge portal is added, and the exit
			// position and portal type are dropped.
			if(CDgnController.m_inst!=null){
				portalManager.AddNewChallengePortal(portalNo,0,position);
			}else{
				portalManager.AddNewPortal(portalType,portalNo,0,position,exitPosition);
			}
			return;
		}
		case 9:{
			Vector3 position=new Vector3(float.Parse(argS[0]),float.Parse(argS[1]),float.Parse(argS[2]));
			int raidNo=int.Parse(argS[3]);
			int raidUid=int.Parse(argS[4]);
			int ownerId=int.Parse(argS[5]);
			// option defaults to 0 when only six arguments arrive.
			int option=argS.Length>=7? int.Parse(argS[6]) : 0;
			// The position is snapped to ground height with GROUND_ADJUST_Y before the raid portal
			// is reserved with raidUid.
			CommonUtilBase.AdjustHeight(ref position,GameConstants.GROUND_ADJUST_Y);
			SceneManager.portalManager.AddReserveNewUserRaidPortal(raidNo,0,position,raidUid,ownerId,option);
			return;
		}
		case 10:
			// Removes a user raid portal by the uid that case 9 reads from argS[4] when it
			// reserves one.
			SceneManager.portalManager.RemoveFromPortalUserRaidUId(int.Parse(argS[0]));
			return;
		case 11:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target==null)return;
			// live() runs for any player. The HP, revival and status refresh below apply only when
			// the target is a PlayerController.
			target.live();
			if(!(target is PlayerController))return;
			PlayerController myPl=target as PlayerController;
			float hpRate=float.Parse(argS[1]);
			// An hpRate of 0 revives with 1 HP. Any other rate sets hp to maxHp * hpRate /
			// displayPriorityOverThreshold, truncated to int.
			myPl.playerStatus.hp=hpRate==0f? 1 : (int)(myPl.playerStatus.maxHp*hpRate/displayPriorityOverThreshold);
			myPl.Revival();
			// The character status and special bonus info are then requested again through
			// CommonApi, with ChrStatResFunc and SetBuffinfo as callbacks.
			CommonApi.GetCharaStatusStart(ChrStatResFunc);
			GameSystem.inst.statusEffectData.OnRevive();
			CommonApi.CharSpecialBonusInfoStart(SetBuffinfo);
			return;
		}
		case 12:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			// Cases 12 to 15 share one shape: argS[1] is a rate divided by
			// displayPriorityOverThreshold, and argS[2] is passed unscaled.
			if(target!=null)target.SetCastSpeedBuf(float.Parse(argS[1])/displayPriorityOverThreshold,float.Parse(argS[2]));
			return;
		}
		case 13:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetAttackSpeedBuf(float.Parse(argS[1])/displayPriorityOverThreshold,float.Parse(argS[2]));
			return;
		}
		case 14:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetSpeedBuf(float.Parse(argS[1])/displayPriorityOverThreshold,float.Parse(argS[2]));
			return;
		}
		case 15:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetScalseBuf(float.Parse(argS[1])/displayPriorityOverThreshold,float.Parse(argS[2]));
			return;
		}
		case 16:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.StartBlowed(new Vector3(float.Parse(argS[1]),float.Parse(argS[2]),float.Parse(argS[3])),float.Parse(argS[4]));
			return;
		}
		case 17:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			// Unlike case 14, the rate is passed unscaled and the second argument is
			// float.MaxValue.
			if(target!=null)target.SetSpeedBuf(float.Parse(argS[1]),float.MaxValue);
			return;
		}
		case 18:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target==null)return;
			// The y coordinate is raised by 1.0 over the value sent.
			Vector3 position=new Vector3(float.Parse(argS[1]),1.0f+float.Parse(argS[2]),float.Parse(argS[3]));
			target.transform.position=position;
			// Only when the moved player is the local player is the nearby field portal refreshed.
			if(PlayerController.inst!=null&&target.seatId==PlayerController.inst.seatId){
				SceneManager.portalManager.ChangeNearPortal(position,PortalLooksType.Field);
			}
			return;
		}
		case 19:
			EffectManager.inst.MakeEffect(argS[0],new Vector3(float.Parse(argS[1]),float.Parse(argS[2]),float.Parse(argS[3])),Quaternion.identity);
			return;
		case 20:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.Kill();
			return;
		}
		case 21:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.StartInvincible(float.Parse(argS[1]));
			return;
		}
		case 22:{
			// argS[0] is the string-table key and the rest become the format arguments, so argS
			// needs at least one element.
			string[] logArgs=new string[argS.Length-1];
			Array.Copy(argS,1,logArgs,0,argS.Length-1);
			DoSystemNotifyChatLog(argS[0],logArgs);
			return;
		}
		case 23:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetPassib_moveSpeed(float.Parse(argS[1]));
			return;
		}
		case 24:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetFinalStatus_SuperArmorEnable(int.Parse(argS[1])==1);
			return;
		}
		case 25:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetFinalStatus_SpCostAdd(int.Parse(argS[1]));
			return;
		}
		case 26:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			float costRate=float.Parse(argS[1]);
			if(target!=null)target.SetFinalStatus_SpCostAddRate(costRate);
			return;
		}
		case 27:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetFinalStatus_RollingInvincibleTimeAdd(float.Parse(argS[1]));
			return;
		}
		case 28:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetFinalStatus_RollingCoolTimeAdd(float.Parse(argS[1]));
			return;
		}
		case 29:{
			FieldPortalElement portalElement=GlobalResources.GLOBAL_RESOURCES.fieldPortalData.FindFromPortalId(int.Parse(argS[0]));
			if(portalElement==null)return;
			// A portal whose id already exists is not added a second time.
			if(SceneManager.portalManager.ExistFromPortalId(portalElement.portal_id))return;
			PortalController portal=SceneManager.portalManager.AddNewPortal(portalElement);
			// The unlock check runs as a coroutine on the newly added portal.
			if(portal!=null)CommonUtilBase.StartCoroutine(portal.UnlockCheck());
			return;
		}
		case 30:{
			Vector3 position=new Vector3(float.Parse(argS[0]),float.Parse(argS[1]),float.Parse(argS[2]));
			float range=float.Parse(argS[3]);
			// Any non-zero argS[4] means true.
			SceneManager.portalManager.SetPortalDisableNear(position,range,!(int.Parse(argS[4])==0));
			return;
		}
		case 31:{
			Vector3 position=new Vector3(float.Parse(argS[0]),float.Parse(argS[1]),float.Parse(argS[2]));
			float range=float.Parse(argS[3]);
			SceneManager.portalManager.SetPortalFloorIdNear(position,range,int.Parse(argS[4]));
			return;
		}
		case 32:
			// This removes the portal at once, even during login, unlike case 73.
			SceneManager.portalManager.RemoveFromPortalId(int.Parse(argS[0]));
			return;
		case 33:{
			Vector3 position=new Vector3(float.Parse(argS[0]),float.Parse(argS[1]),float.Parse(argS[2]));
			float range=float.Parse(argS[3]);
			// Only the single portal that GetNear returns within range is removed.
			PortalController portal=SceneManager.portalManager.GetNear(position,range);
			if(portal!=null)SceneManager.portalManager.Remove(portal);
			return;
		}
		case 34:{
			int reviveId=int.Parse(argS[0]);
			if(TowerAttackController.m_inst!=null)TowerAttackController.m_inst.CreateReviveObject(reviveId);
			return;
		}
		case 35:{
			int reviveId=int.Parse(argS[0]);
			if(TowerAttackController.m_inst!=null)TowerAttackController.m_inst.DestroyReviveObject(reviveId);
			return;
		}
		case 36:{
			int siegeObjId=int.Parse(argS[0]);
			SiegeObjectElement siegeEle=GlobalResources.GLOBAL_RESOURCES.siegeObjectData.FindByID(siegeObjId);
			// The field number is read from the static inst, not from this instance.
			int fieldNo=inst.channelFieldNo;
			// Siege objects outside the current channel's field are ignored.
			if(siegeEle.fieldNo!=fieldNo)return;
			// A missing NPC argument (a siege object that is no NPC) becomes -1, which the next check rejects.
			int npcNo=argS.Length>=2? int.Parse(argS[1]) : -1;
			if(npcNo<=0)return;
			NPCElement npc=GlobalResources.GLOBAL_RESOURCES.npcData.find(npcNo);
			if(npc==null)return;
			npc.directionY=siegeEle.rot;
			// The NPC's facing is copied from the siege object before spawning. The lambda hands
			// the callback argument p to SetFreeCastPosition together with the captured siege
			// element.
			CommonUtilBase.StartCoroutine(SceneManager.npcManager.AddNPCTaskSiegeObj(p=>SetFreeCastPosition(p,siegeEle),npc,siegeObjId));
			return;
		}
		case 37:
			SceneManager.npcManager.DestroyNPCBySiegeObjID(int.Parse(argS[0]));
			return;
		case 38:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_attackSpeed(float.Parse(argS[1]));
			return;
		}
		case 39:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_castSpeed(float.Parse(argS[1]));
			return;
		}
		case 40:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_chargeSpeed(float.Parse(argS[1]));
			return;
		}
		case 41:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_coolSpeed(float.Parse(argS[1]));
			return;
		}
		case 42:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_collisionRate(float.Parse(argS[1]));
			return;
		}
		case 43:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_hidding(!(int.Parse(argS[1])==0));
			return;
		}
		case 44:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_moveSpeed(float.Parse(argS[1]));
			return;
		}
		case 45:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_rangeRate(float.Parse(argS[1]));
			return;
		}
		case 46:{
			if(FieldPlayerManager.inst==null)return;
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			// Cases 46 to 48 change a buff icon only for the local player's own character, passing
			// -1 with true, 1 with true, or 0 with false. argS[1] is truncated to a byte, so 300
			// becomes 44.
			if(target!=null&&target.isOwnPC)PlayerController.inst.BuffIconSet((byte)int.Parse(argS[1]),-1.0f,true);
			return;
		}
		case 47:{
			if(FieldPlayerManager.inst==null)return;
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null&&target.isOwnPC)PlayerController.inst.BuffIconSet((byte)int.Parse(argS[1]),1.0f,true);
			return;
		}
		case 48:{
			if(FieldPlayerManager.inst==null)return;
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null&&target.isOwnPC)PlayerController.inst.BuffIconSet((byte)int.Parse(argS[1]),0.0f,false);
			return;
		}
		case 49:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null){
				float scaleAdd=float.Parse(argS[1]);
				target.SetFinalStatus_vipCharaScaleAdd(scaleAdd);
			}
			return;
		}
		case 50:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.SetServerStatus_avatarScale(float.Parse(argS[1]));
			return;
		}
		case 51:
			// Any non-zero value sets this map-state flag, and zero clears it; case 52 works the
			// same way.
			inst.mapSpcState.show_staff_hitpoint=!(int.Parse(argS[0])==0);
			return;
		case 52:
			inst.mapSpcState.force_send_self_collision=!(int.Parse(argS[0])==0);
			return;
		case 53:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.fieldPlayer.force_send_collision=!(int.Parse(argS[1])==0);
			return;
		}
		case 54:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			if(target!=null)target.fieldPlayer.playerType=(GameConstants.PlayerType)int.Parse(argS[1]);
			return;
		}
		case 55:{
			Vector3 pos=new Vector3(float.Parse(argS[0]),float.Parse(argS[1]),float.Parse(argS[2]));
			CommonUtilBase.AdjustHeight(ref pos,GameConstants.GROUND_ADJUST_Y);
			int raid_uid=int.Parse(argS[3]);
			// The NPC number comes from the first value of a constant-table entry, not from the
			// arguments. A value of 0 or less, or an NPC lookup that gives null, stops the
			// command.
			int npcNo=int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.USER_RAID_REWARD_NPC_NO).value[0]);
			if(npcNo<=0)return;
			NPCElement npc=GlobalResources.GLOBAL_RESOURCES.npcData.find(npcNo);
			if(npc==null)return;
			// raid_uid is passed both to the spawn task and, through the lambda, to
			// SetFreeCastEvent with the ground-adjusted position.
			CommonUtilBase.StartCoroutine(SceneManager.npcManager.AddNPCTaskUserRaidReward(p=>SetFreeCastEvent(p,pos,raid_uid),npc,raid_uid));
			return;
		}
		case 56:{
			FieldPlayerController target=FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
			// Turns the player to face along the sent direction vector.
			if(target!=null)target.transform.rotation=Quaternion.LookRotation(new Vector3(float.Parse(argS[1]),float.Parse(argS[2]),float.Parse(argS[3])));
			return;
		}
		case 57:
			inst.lastChatHistoryNo=long.Parse(argS[0]);
			return;
		case 58:
			// Cases 58 and 59 differ only in the bool passed to EntryForceCancel.
			if(LeagueMatchDialog.inst!=null)CommonUtilBase.StartCoroutine(LeagueMatchDialog.inst.EntryForceCancel(false));
			return;
		case 59:
			if(LeagueMatchDialog.inst!=null)CommonUtilBase.StartCoroutine(LeagueMatchDialog.inst.EntryForceCancel(true));
			return;
		case 60:
			if(LeagueEntryReadyDialog.inst!=null)CommonUtilBase.StartCoroutine(LeagueEntryReadyDialog.inst.EntryReadyForceCancel());
			return;
		case 61:
			if(LeagueEntryReadyDialog.inst!=null){
				int entryId=int.Parse(argS[0]);
				int entryParam=int.Parse(argS[1]);
				CommonUtilBase.StartCoroutine(LeagueEntryReadyDialog.inst.GvLeagueEntryStart(entryId,entryParam));
			}
			return;
		case 62:
			if(LeagueMatchDialog.inst!=null){
				string entryKey=argS[0];
				CommonUtilBase.StartCoroutine(LeagueMatchDialog.inst.GvEntryForceCancel(entryKey));
			}
			return;
		case 63:
			if(LeagueMatchDialog.inst!=null)LeagueMatchDialog.inst.IgnoreLeagueMatchError=true;
			return;
		case 64:{
			ActionSwitch(int.Parse(argS[0]));
			return;
		}
		case 65:
			VoiceSoundManager.PlayOpc((SeatNo)int.Parse(argS[0]),int.Parse(argS[1]));
			return;
		case 66:{
			int status=0;
			// A non-numeric status is ignored, where most other cases would throw from int.Parse.
			if(!int.TryParse(argS[0],out status))return;
			ServerApiResult result=(ServerApiResult)status;
			// The connect dialog is closed before either result dialog opens.
			CommonUtilBase.DeleteConnectDialog();
			// Any status but OK (maintenance, duplicate login) shows the same dialog.
			if(result==ServerApiResult.GAMEAPIRESULT_OK){
				// The main UI stays hidden until OnGuildRemovedWindowClosed runs.
				UIManager.MainUIVisible=false;
				OkWindowExec.Create(OnGuildRemovedWindowClosed,StringTable.GetStringTable(StringTable.TableData.IDS_SYSTEM_799),string.Format(StringTable.GetStringTable(StringTable.TableData.IDS_SYSTEM_800),inst.mainPlayer.FieldPlayerCtrl.guildName));
			}else{
				UGUI.OkDialog.Create(null,StringTable.GetStringTable(StringTable.TableData.IDS_SYSTEM_806),StringTable.GetStringTable(StringTable.TableData.IDS_SYSTEM_807),UGUI.DialogBase.BackgroundType.Translucent);
			}
			return;
		}
		case 67:{
			int roomOpen=0;
			// Only a parseable, non-zero value opens the room. Zero or unparseable text leaves
			// isGuildRoomOpen as it was rather than clearing it.
			if(int.TryParse(argS[0],out roomOpen)&&roomOpen!=0){
				inst.isGuildRoomOpen=true;
				CommonApi.GuildRoomOpenCheck();
			}
			return;
		}
		// These indexes are recognised and do nothing.
		case 68:
		case 69:
		case 71:
		case 72:
			return;
		case 70:
			// Only on Android is the cookie code derived from argS[0] checked, with
			// QuitIfNotAuthenticated as the callback.
			if(Application.platform==RuntimePlatform.Android){
				CommonApi.IsAuthenticationCookie(QuitIfNotAuthenticated,XignCode.Instance.GetCookieCode(argS[0]));
			}
			return;
		case 73:{
			// Convert.ToInt32 returns 0 for a null string, where int.Parse would throw.
			int portalId=Convert.ToInt32(argS[0]);
			// While isLoginWorking is set, the id is queued in deletePortalId instead of being
			// removed from portalManager at once.
			if(isLoginWorking){
				deletePortalId.Add(portalId);
			}else{
				portalManager.RemoveFromPortalId(portalId);
			}
			return;
		}
		}
	}

	/// <summary> key の文言に args を埋めてシステム通知としてチャットログへ出す </summary>
	private void DoSystemNotifyChatLog(string key,string[] args){
		// string.Format throws if the looked-up template refers to more placeholders than args
		// holds.
		Chat.AddSystemMessage(string.Format(StringTable.StringTableGetValue(key),args));
	}
}
