/*
 * Runs a timed skill-boost cycle that moves from boost (VALID) to cool time and then to NONE. A
 * server packet passed to SetSkillBoostInfo sets the remaining times from the current Time.time
 * and caches each boosted skill's buff list. On a state change, SetUpdate swaps the public update
 * delegate and fires that state's event. The owner must keep calling update so that BoostUpdate
 * and CoolUpdate can see a timer run out and move to the next state. CheckBuffEnable then asks the
 * cached buff lists whether a skill carries given effect types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SkillBoost
{
	public class SkillBoostInfo
	{
		/// <summary>
		/// Full boost length; GetBoostLimitRatio divides by it.
		/// </summary>
		private float boostTime;
		private float coolTime;
		private float startTime;

		/// <summary>
		/// Boost time left at startTime, not now; GetBoostLimitTime subtracts the time elapsed
		/// since then.
		/// </summary>
		private float boostLimitTime;
		private float coolLimitTime;

		private List<int>                  boostSkillIDList;
		private List<skillBoostBuffList>   boostSkillBuffList;

		private class skillBoostBuffList
		{
			public int           skillNo { get; set; }
			public BuffExElementList buffList { get; set; }
		}

		public SKILLBOOST_STATE state { get; protected set; }
		public bool             isSkillBoost
		{
			get { return state == SKILLBOOST_STATE.VALID; }
		}
		public bool isCoolTime
		{
			get { return state == SKILLBOOST_STATE.COOL_TIME; }
		}
		public bool isNone
		{
			get { return state == SKILLBOOST_STATE.NONE; }
		}
		/// <summary>
		/// Swapped by SetUpdate: a no-op in NONE, BoostUpdate in VALID, CoolUpdate in COOL_TIME.
		/// </summary>
		public Action update { get; protected set; }

		/// <summary>
		/// ResetSkillBoostInfo replaces all three events with empty lambdas, so it drops every
		/// subscriber.
		/// </summary>
		public event System.Action changeBoostStateAction;

		public event System.Action changeCoolTimeStateAction;

		public event System.Action changeNoneStateAction;

		public SkillBoostInfo()
		{
			state = SKILLBOOST_STATE.NONE;
			this.startTime = 0.0f;
			this.boostLimitTime = 0.0f;
			this.coolLimitTime = 0.0f;
			this.boostSkillIDList = null;
			this.boostSkillBuffList = new List<skillBoostBuffList>();

			// Handlers must be non-null before SetUpdate below invokes one, or that call throws
			// NullReferenceException.
			this.changeBoostStateAction = (() => 
				{
				});
			this.changeCoolTimeStateAction = (() => 
				{
				});
			this.changeNoneStateAction = (() => 
				{
				});

			SetUpdate(SKILLBOOST_STATE.NONE);
		}

		public void SetSkillBoostInfo(SkillBoostInfoResponsePacket info)
		{
			this.startTime           = Time.time;
			this.boostLimitTime      = info.RemainingEnableTime;
			this.coolLimitTime       = info.RemainingCoolTime;
			this.boostSkillIDList    = info.SkillNoList;
			// スキルIDのはいってないパケットもあるから、再生成しているなら、ブーストバフのリストをクリアする
			if (this.boostSkillBuffList.Count > 0)	{ this.boostSkillBuffList.Clear(); }
			// Only skills whose buff has one of the effect types in CheckBuffEffect are kept.
			this.boostSkillBuffList  = GetBuffList(info.SkillNoList); 
			this.boostTime           = info.EnableTime;
			this.coolTime            = info.CoolTime;
			// Handlers fire only on a transition; a repeat packet with the same state only
			// refreshes the timers.
			if (this.state != info.SkillBoostState)
			{
				this.state = info.SkillBoostState;
				SetUpdate(info.SkillBoostState);
			}
		}

		/// <summary>A boost already granted (its state read from the server) runs its boost-state handlers.</summary>
		public void StartSkillBoost()
		{
			if (isSkillBoost)
			{
				this.changeBoostStateAction();
			}
		}

		public void ResetSkillBoostInfo()
		{
			this.state = SKILLBOOST_STATE.NONE;
			this.startTime = 0.0f;
			this.boostLimitTime = 0.0f;
			this.coolLimitTime = 0.0f;
			this.boostSkillIDList = null;
			this.boostSkillBuffList = new List<skillBoostBuffList>();

			this.changeBoostStateAction = (() => 
				{
				});

			this.changeCoolTimeStateAction = (() => 
				{
				});

			// Handlers are emptied before SetUpdate, so former subscribers get no NONE
			// notification from a reset.
			this.changeNoneStateAction = (() => 
				{
				});

			SetUpdate(SKILLBOOST_STATE.NONE);
		}

		private List<skillBoostBuffList> GetBuffList(List<int> boostSkillList)
		{
			List<skillBoostBuffList> result = new List<skillBoostBuffList>();

			for (int cnti = 0; cnti < boostSkillList.Count; cnti++)
			{
				// Reads the skill item's boost buff ID, then looks up that buff-ex entry.
				int                 buffExId = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(boostSkillList[cnti]).skillboost_buff_id;
				BuffExElementList buffList = GlobalResources.GLOBAL_RESOURCES.buffExData.find(buffExId);

				if (!CheckBuffEffect(buffList))
				{
					continue;
				}

				skillBoostBuffList fst = new skillBoostBuffList();
				fst.skillNo = boostSkillList[cnti];
				fst.buffList = buffList;

				result.Add(fst);
			}

			return result;
		}

		private bool CheckBuffEffect(BuffExElementList buffList)
		{
			for (int cnti = 0; cnti < buffList.list.Count; cnti++)
			{
				// effect_type is stored as a byte. The method returns true at the first matching
				// element, and an empty list gives false.
				BuffExElement.BuffExEffectType buffType = (BuffExElement.BuffExEffectType)(buffList.list [cnti].effect_type);
				switch (buffType) 
				{
				case BuffExElement.BuffExEffectType.NOCOSTCHANGE:
				case BuffExElement.BuffExEffectType.NOTWAITCHANGE:
				case BuffExElement.BuffExEffectType.SABOTAGECHANGE:
					return true;
				default:
					continue;
				}
			}

			return false;
		}

		public bool CheckBuffEnable(System.Action<BuffExElement> dst, int skillNo, BuffExElement.BuffExEffectType checkBuffType)
		{
			if (dst == null)
			{
				// A no-op stands in for a null callback, so callers can ask for only the bool.
				dst = ((BuffExElement res) => { });
			}

			skillBoostBuffList buffList = this.boostSkillBuffList.Find(check => check.skillNo == skillNo);
			// For a skill with no cached entry, dst is never called.
			if (buffList == null)
			{
				return false;
			}

			BuffExElement res2 = buffList.buffList.list.Find(check => check.effect_type == ((byte)checkBuffType));

			// dst gets null when no element has the type.
			dst(res2);

			return (res2 != null);
		}

		public bool CheckBuffEnable(System.Action<List<BuffExElement>> dst, int skillNo, params BuffExElement.BuffExEffectType[] checkBuffType)
		{
			if (dst == null)
			{
				dst = ((List<BuffExElement> res) => { });
			}

			skillBoostBuffList buffList = this.boostSkillBuffList.Find(check => check.skillNo == skillNo);
			if (buffList == null)
			{
				return false;
			}

			// An element matches if it has any of the requested types; with no types given, dst
			// gets an empty list and the method returns false.
			List<BuffExElement> res2 = buffList.buffList.list.FindAll(check => 
			{
				for (int cnti = 0; cnti < checkBuffType.Length; cnti++)
				{
					if (check.effect_type == (byte)checkBuffType[cnti])	{ return true; }
				}

				return false;
			});

			dst(res2);

			return (res2.Count > 0);
		}

		public float GetStartTime()
		{
			return this.startTime;
		}

		public float GetBoostLimitTime()
		{
			// Example: boostLimitTime 30, startTime 100 and Time.time 110 give 20. The result
			// turns negative once the boost has expired.
			return (this.boostLimitTime - (Time.time - this.startTime));
		}

		public float GetBoostLimitRatio()
		{
			return (GetBoostLimitTime() / this.boostTime);
		}

		public float GetBoostStartTime()
		{
			// Example: startTime 100, boostTime 60 and 30 left give a boost start of 70.
			return (this.startTime - (this.boostTime - this.boostLimitTime));
		}

		public float GetCoolLimitTime()
		{
			return (this.coolLimitTime - (Time.time - this.startTime));
		}

		public float GetCoolLimitTimeRatio()
		{
			return (GetCoolLimitTime() / this.coolTime);
		}

		public float GetCoolStartTime()
		{
			return (this.startTime - (this.coolTime - this.coolLimitTime));
		}

		public float GetCoolEndTime()
		{
			return (this.startTime + this.coolLimitTime);
		}

		private void SetUpdate(SKILLBOOST_STATE state)
		{
			if (state == SKILLBOOST_STATE.NONE)
			{
				this.update = () => { };
				this.changeNoneStateAction();
				return;
			}

			if (state == SKILLBOOST_STATE.VALID)
			{
				this.update = BoostUpdate;
				this.changeBoostStateAction();
			}
			else if (state == SKILLBOOST_STATE.COOL_TIME)
			{
				this.changeCoolTimeStateAction();
				this.update = CoolUpdate;
			}
		}

		private void BoostUpdate()
		{
			float overTime = GetBoostLimitTime();
			if (overTime > 0.0f)	{ return; }

			this.state = SKILLBOOST_STATE.COOL_TIME;
			this.startTime = Time.time;
			// The overshoot is negative or zero. Example: 0.5 s late with 60 s of cool time gives
			// 59.5, counted from the new startTime.
			this.coolLimitTime += overTime;

			SetUpdate(SKILLBOOST_STATE.COOL_TIME);
		}

		private void CoolUpdate()
		{
			float overTime = GetCoolLimitTime();
			if (overTime > 0.0f)	{ return; }

			// startTime and the limits stay as they are; only a packet or a reset changes them.
			this.state = SKILLBOOST_STATE.NONE;
			SetUpdate(SKILLBOOST_STATE.NONE);
		}

		public bool CheckSkillBoostTarget(int checkSkillID)
		{
			// SetSkillBoostInfo must have run first; after construction or reset the list is null.
			return this.boostSkillIDList.Contains(checkSkillID);
		}
	}
}
