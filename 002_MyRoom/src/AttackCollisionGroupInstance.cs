using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One skill hit group in flight: the AttackCollisionInstance of each of its hit areas, the
/// targets they have hit, and the hit reports sent to the server for the own character and its
/// summons.
/// </summary>
public class AttackCollisionGroupInstance
{
	public class HitInfo
	{
		public FieldPlayerController player;
		public float hitLastTime;
		public int hitCount;
	}

	/// <summary> Targets hit by this group, one entry each, with the time of the latest hit. </summary>
	public List<HitInfo> hitHistry = new List<HitInfo>();

	private int trap_id;
	private SkillElement skill;
	private GameConstants.TeamType owner_teamType;
	private SeatNo owner_seatId;
	private FieldPlayer owner_opt;
	private NetManager netManager;
	private FieldPlayerManager fldPlManager;
	private EffectManager effManager;
	private AttackCollisionInstance[] instances;
	private int[] hitAreaNos;
	// Targets each hit area has already hit: a hit area hits a target once.
	private List<FieldPlayerController>[] hitTargets;
	private bool isDestroyed;

	public bool IsDestroyed
	{
		get { return this.isDestroyed; }
	}

	public static AttackCollisionGroupInstance Create(int trap_id, SkillElement skill,
		AttackCollisionGroupElement[] colGroupList, AttackCollisionElement[] hitAreaList,
		float invokeStartTime, GameConstants.TeamType owner_teamType, SeatNo owner_seatId, FieldPlayer owner_opt,
		FieldPlayer targetPlayer, Vector3 selectedPosition, bool tgtPosSelected,
		NetManager netManager, FieldPlayerManager fldPlManager, EffectManager effManager, float speed,
		Vector3? startOwnerPos, Vector3? startOwnerAngles, SkillAdjustStatus? skill_adjust, Vector3? Direction)
	{
		AttackCollisionGroupInstance group = new AttackCollisionGroupInstance();
		group.trap_id = trap_id;
		group.skill = skill;
		group.owner_teamType = owner_teamType;
		group.owner_seatId = owner_seatId;
		group.owner_opt = owner_opt;
		group.netManager = netManager;
		group.fldPlManager = fldPlManager;
		group.effManager = effManager;

		// Start values: the given ones first, then the owner's, then the selected position (traps
		// have no owner).
		Vector3 ownPos = startOwnerPos ?? (owner_opt != null ? owner_opt.transform.position : selectedPosition);
		Vector3 ownAngles = startOwnerAngles ?? (owner_opt != null ? owner_opt.transform.rotation.eulerAngles : Vector3.zero);
		Vector3 tgtPos = targetPlayer != null ? targetPlayer.transform.position : selectedPosition;
		Vector3 direction = Direction ?? ownAngles;

		List<AttackCollisionInstance> list = new List<AttackCollisionInstance>();
		List<int> areaNos = new List<int>();
		for (int i = 0; i < colGroupList.Length; i++)
		{
			// A group entry whose hit area is missing has nothing to judge.
			if (hitAreaList[i] == null)
			{
				continue;
			}
			list.Add(AttackCollisionInstance.Create(colGroupList[i], hitAreaList[i], invokeStartTime,
				ref owner_teamType, ref owner_seatId, owner_opt, targetPlayer, ref selectedPosition, ref tgtPosSelected,
				ref ownPos, ref ownAngles, ref tgtPos, ref speed, ref skill_adjust, ref direction));
			areaNos.Add(colGroupList[i].hit_area_no);
		}
		group.instances = list.ToArray();
		group.hitAreaNos = areaNos.ToArray();
		group.hitTargets = new List<FieldPlayerController>[group.instances.Length];
		for (int i = 0; i < group.hitTargets.Length; i++)
		{
			group.hitTargets[i] = new List<FieldPlayerController>();
		}
		return group;
	}

	public void Update(AttackCollisionManager mane)
	{
		if (this.isDestroyed)
		{
			return;
		}

		bool alive = false;
		for (int i = 0; i < this.instances.Length; i++)
		{
			AttackCollisionInstance inst = this.instances[i];
			if (inst.IsDestroyed)
			{
				continue;
			}
			inst.Update();
			if (inst.IsDestroyed)
			{
				continue;
			}
			alive = true;

			if (this.fldPlManager == null)
			{
				continue;
			}
			foreach (AttackCollisionInstance.AttackHitResult hit in inst.GetHitList(this.fldPlManager))
			{
				if (this.hitTargets[i].Contains(hit.player))
				{
					continue;
				}
				this.hitTargets[i].Add(hit.player);
				OnHit(mane, inst, this.hitAreaNos[i], hit);
			}
		}

		if (!alive)
		{
			Dispose();
		}
	}

	private void OnHit(AttackCollisionManager mane, AttackCollisionInstance inst, int hitAreaNo, AttackCollisionInstance.AttackHitResult hit)
	{
		HitInfo info = this.hitHistry.Find(h => h.player == hit.player);
		if (info == null)
		{
			info = new HitInfo();
			info.player = hit.player;
			this.hitHistry.Add(info);
		}
		info.hitLastTime = Time.time;
		info.hitCount++;

		ReportHit(hitAreaNo, inst.angles, hit);

		if (inst.hitEff != null && this.effManager != null)
		{
			Vector3 pos = hit.hitPos;
			Quaternion rot = Quaternion.Euler(inst.angles);
			EffectController eff = EffectManager.GetEffectObject(inst.hitEff, ref pos, ref rot, 0f, 0f, 1f, null, AvatarUtilBase.GraphicsQualityType.low);
			if (eff != null)
			{
				this.effManager.AddEffect(eff);
			}
		}

		CommonApi.DoHitEvent(this.skill, inst.atkCol, hit.player, hit.hitPos);
		mane.invokeHitEvent(hit.player);
	}

	/// <summary>
	/// The server judges damage from the client's hit reports: the own character reports what it
	/// hits (attack) and what hits it (defense), and the same for its summons.
	/// </summary>
	private void ReportHit(int hitAreaNo, Vector3 angles, AttackCollisionInstance.AttackHitResult hit)
	{
		if (this.netManager == null || PlayerController.inst == null || hit.player == null)
		{
			return;
		}
		SeatNo mySeat = PlayerController.inst.seatId;
		SeatNo targetSeat = hit.player.seatId;
		int skill_no = this.skill.skill_no;

		FieldPlayerController owner = this.owner_opt != null ? this.owner_opt.FieldPlayerCtrl : null;
		bool ownerIsMine = this.trap_id == 0 && this.owner_seatId == mySeat;
		bool ownerIsMySummon = owner != null && owner.IsPlayerSummon && owner.PlayerSummonerSeatNo == mySeat;
		bool targetIsMine = targetSeat == mySeat;
		bool targetIsMySummon = hit.player.IsPlayerSummon && hit.player.PlayerSummonerSeatNo == mySeat;

		if (ownerIsMine && !targetIsMine)
		{
			this.netManager.SendAttack(skill_no, hitAreaNo, targetSeat, hit.damageRate, hit.hitPos, angles, hit.partsID);
		}
		else if (ownerIsMySummon && !targetIsMine && !targetIsMySummon)
		{
			this.netManager.SendSummonMobAttack(skill_no, hitAreaNo, this.owner_seatId, targetSeat, hit.damageRate, hit.hitPos, angles, hit.partsID);
		}
		else if (targetIsMine && !ownerIsMine)
		{
			this.netManager.SendDefense(skill_no, hitAreaNo, this.owner_seatId, hit.damageRate, hit.hitPos, angles);
		}
		else if (targetIsMySummon && !ownerIsMine)
		{
			this.netManager.SendSummonMobDefense(skill_no, hitAreaNo, this.owner_seatId, targetSeat, hit.damageRate, hit.hitPos, angles);
		}
	}

	public void Dispose()
	{
		if (this.instances != null)
		{
			foreach (AttackCollisionInstance inst in this.instances)
			{
				inst.Dispose();
			}
		}
		this.isDestroyed = true;
	}
}
