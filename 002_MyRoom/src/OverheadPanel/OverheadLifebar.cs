/*
 * Drives a character's overhead life bar and its name and guild labels. Callers set parentCtrl
 * first, then call InitDisplay; later updates go through UpdateDisplay. UpdateDisplay picks a
 * NameSettingType from the character's mob or summon state, the dungeon room type, the server
 * group and party membership. It looks that type up in the static NameSettingDict and rewrites the
 * labels only when the type has changed. When the bar is shown, it is colored by team and filled
 * from the HP rate. ResetDisplay clears the cached type, the owner and the texts so the component
 * can serve another character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
   public class OverheadLifebar : MonoBehaviour
   {
      // Static Field ------------------------------------------------
      public static readonly Color AllyLifebarColor = Color.green;
      public static readonly Color EnemyLifebarColor = Color.red;
      public static readonly Color MultibarColor0to25per = Color.red;
      /// <summary>
      /// These three readonly colors get their values in the static constructor, after the name
      /// table is built.
      /// </summary>
      public static readonly Color MultibarColor25to50per;
      public static readonly Color MultibarColor50to75per;
      public static readonly Color MultibarColor75to100per;

      /// <summary>
      /// Holds one entry for every NameSettingType except None, and UpdateDisplay reads it with the
      /// indexer; GetSettingType never returns None, so the lookup finds its key.
      /// </summary>
      public static readonly Dictionary<NameSettingType, NameLabelSetting> NameSettingDict;

      // Unity Field -------------------------------------------------
      [SerializeField] Image gauge1;
      /// <summary>
      /// Optional; if assigned, SetHpRate splits HP across two gauges and SetLifebarColor stops
      /// applying team colors.
      /// </summary>
      [SerializeField] Image gauge2;

      [SerializeField] Text nameLabel;
      [SerializeField] Text guildLabel;

      // Property Field ----------------------------------------------
      public FieldPlayerController parentCtrl { get; set; }
      /// <summary>
      /// Caches the last applied type; None means nothing has been applied yet, so the next
      /// UpdateDisplay that shows names always rewrites the labels.
      /// </summary>
      NameSettingType nameType { get; set; }

      // Constructor -------------------------------------------------
      static OverheadLifebar()
      {
         // Each entry is (name color, show guild name, allow event-staff yellow); for example,
         // PvpEnemy uses a light red, shows guilds and never turns staff yellow.
         var dict = new Dictionary<NameSettingType, NameLabelSetting>();

         dict.Add(NameSettingType.Normal, new NameLabelSetting(Color.white, true, true));
         dict.Add(NameSettingType.Party, new NameLabelSetting(Color.green, true, true));
         dict.Add(NameSettingType.Mob, new NameLabelSetting(Color.white, false, false));
         dict.Add(NameSettingType.MobRein, new NameLabelSetting(Color.yellow, false, false));
         dict.Add(NameSettingType.MobTargeting, new NameLabelSetting(new Color(1.0f, 0.33f, 0.33f), false, false));
         dict.Add(NameSettingType.MobPvAlly, new NameLabelSetting(Color.green, false, false));
         dict.Add(NameSettingType.MobPvEnemy, new NameLabelSetting(Color.red, false, false));

         dict.Add(NameSettingType.PvpAlly, new NameLabelSetting(Color.green, true, false));
         dict.Add(NameSettingType.PvpEnemy, new NameLabelSetting(new Color(1.0f, 0.33f, 0.33f), true, false));
         dict.Add(NameSettingType.PvpWatching, new NameLabelSetting(Color.white, true, true));

         dict.Add(NameSettingType.SiegeAlly, new NameLabelSetting(Color.green, true, false));
         dict.Add(NameSettingType.SiegeFortOwner, new NameLabelSetting(new Color(1.0f, 0.33f, 0.33f), true, false));
         dict.Add(NameSettingType.SiegeEnemy, new NameLabelSetting(Color.white, true, false));

         NameSettingDict = dict;

         MultibarColor25to50per = new Color(1.0f, 0.5f, 0.0f);
         MultibarColor50to75per = Color.yellow;
         MultibarColor75to100per = new Color(0.5f, 1.0f, 0.0f);
      }

      // Method ------------------------------------------------------
      // =========================================================================
      public void InitDisplay(bool dispLifebar, bool dispNameLabel)
      {
         // Resetting to None forces the labels to be rewritten even if the new owner resolves to
         // the same type as the previous one.
         nameType = NameSettingType.None;
         UpdateDisplay(dispLifebar, dispNameLabel);
      }





      // =========================================================================
      public void UpdateDisplay(bool dispLifebar, bool dispNameLabel)
      {
         if(dispNameLabel)
         {
            var newType = GetSettingType();
            // Label text and color are written only when the type differs from the cached one, so
            // a new name, level or guild appears only once the type changes or nameType goes back
            // to None.
            if(nameType != newType)
            {
               var setting = NameSettingDict[newType];

               SetNameSetting(newType, setting);
               nameType = newType;
            }
         }

         if(dispLifebar)
         {
            LifeBarColorChange();
            UpdateHpRate();
         }

         nameLabel.enabled = dispNameLabel;
         guildLabel.enabled = dispNameLabel;
         // The gauge's grandparent object is toggled, so the whole bar container is shown or
         // hidden, not just the fill image.
         gauge1.transform.parent.parent.gameObject.SetActive(dispLifebar);
      }





      // =========================================================================
      public void ResetDisplay()
      {
         // Visibility flags are left as they are; only the cached type, the owner and the label
         // texts are cleared.
         nameType = NameSettingType.None;

         parentCtrl = null;
         nameLabel.text = string.Empty;
         guildLabel.text = string.Empty;
      }





      // =========================================================================
      NameSettingType GetSettingType()
      {
         // Non-summon mobs are classified first, ahead of any dungeon or server rule; being the
         // camera's current target outranks being a reincarnation mob.
         if(parentCtrl.IsMob && !parentCtrl.IsPlayerSummon)
         {
            if(PlayerController.inst.playerCamera.TargetCameraWork.target == parentCtrl)
            {
               return NameSettingType.MobTargeting;
            }
            else if(parentCtrl.monster.is_reincarnation_mob == true)
            {
               return NameSettingType.MobRein;
            }
            else
            {
               return NameSettingType.Mob;
            }
         }

         var dungeonController = GameSystem.inst.dungeonController;
         // Only a dungeon that enables name color changes reaches this block; other room types
         // fall through to the server-group checks below.
         if(dungeonController && dungeonController.enableNameColorChange)
         {
            var dungeonRoomType = GameSystem.inst.dungeonRoomType;

            if(dungeonRoomType == DungeonControllerSuperClass.RoomType.PvGv ||
               dungeonRoomType == DungeonControllerSuperClass.RoomType.OfficialPv)
            {
               if(dungeonController.isWatching)
               {
                  return NameSettingType.PvpWatching;
               }
               else if(PlayerController.inst.fieldPlayer.teamType == parentCtrl.fieldPlayer.teamType)
               {
                  return NameSettingType.PvpAlly;
               }
               else
               {
                  return NameSettingType.PvpEnemy;
               }
            }
            else if(dungeonRoomType == DungeonControllerSuperClass.RoomType.TowerAttack)
            {
               if(PlayerController.inst.fieldPlayer.teamType == parentCtrl.fieldPlayer.teamType)
               {
                  return NameSettingType.SiegeAlly;
               }
               else if(parentCtrl.fieldPlayer.teamType != (GameConstants.TeamType)255)
               {
                  return NameSettingType.SiegeEnemy;
               }
               else
               {
                  return NameSettingType.SiegeFortOwner;
               }
            }
         }

         // On these server groups every non-mob character, player summons included, is split into
         // PvpAlly or PvpEnemy by team alone.
         if(GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) ||
            GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
         {
            if(PlayerController.inst.fieldPlayer.teamType == parentCtrl.fieldPlayer.teamType)
            {
               return NameSettingType.PvpAlly;
            }
            else
            {
               return NameSettingType.PvpEnemy;
            }
         }
         else if(parentCtrl.isOPC && parentCtrl.IsPartyMember)
         {
            return NameSettingType.Party;
         }
         else if(parentCtrl.IsPlayerSummon && PartyManager.inst.IsPartyMemberBySeatId(parentCtrl.PlayerSummonerSeatNo) == true)
         {
            // A summon counts as Party when the seat number of its summoner belongs to a party
            // member.
            return NameSettingType.Party;
         }
         else
         {
            return NameSettingType.Normal;
         }
      }





      // =========================================================================
      public void UpdateHpRate()
      {
         // stHpRate is scaled by 0.01 into the 0–1 range, so 73 becomes 0.73; anything outside
         // that range is clamped in SetHpRate.
         SetHpRate(parentCtrl.stHpRate * 0.01f);
      }





      // =========================================================================
      void SetHpRate(float hpRate)
      {
         hpRate = Mathf.Clamp01(hpRate);

         if(gauge2)
         {
            // Worked example: at 0.8, gauge1 fills to 1.0 and gauge2 to (0.8−0.5)×2 = 0.6; at 0.2,
            // gauge1 fills to 0.4 and gauge2 to 0.
            gauge1.fillAmount = (hpRate > 0.5f) ? 1.0f : (hpRate * 2.0f);
            gauge2.fillAmount = (hpRate > 0.5f) ? ((hpRate - 0.5f) * 2.0f) : 0.0f;

            // In two-gauge mode gauge1 covers the lower half of HP, so it is red up to 0.25 and
            // orange from there up.
            if(hpRate <= 0.25f)
            {
               gauge1.color = MultibarColor0to25per;
            }
            else
            {
               gauge1.color = MultibarColor25to50per;
            }

            // When HP is 0.5 or below, gauge2 keeps its old color, which does not show because its
            // fill is zero.
            if(hpRate > 0.5f)
            {
               if(hpRate <= 0.75f)
               {
                  gauge2.color = MultibarColor50to75per;
               }
               else
               {
                  gauge2.color = MultibarColor75to100per;
               }
            }
         }
         else
         {
            // In single-gauge mode the clamped rate is the fill amount, and the team color set by
            // SetLifebarColor stays in place.
            gauge1.fillAmount = hpRate;
         }
      }





      // =========================================================================
      void SetLifebarColor(Color color)
      {
         // This uses UnityEngine.Object's bool conversion, so a destroyed gauge2 counts as
         // missing; in two-gauge mode HP sets the colors instead.
         if(gauge2 == false)
         {
            gauge1.color = color;
         }
      }





      // =========================================================================
      void SetNameSetting(NameSettingType type, NameLabelSetting setting)
      {
         nameLabel.color = GetNameColor(type, setting);

         // A mob with a known base level shows its level after the name; name "Wolf" with level 12
         // gives "Wolf (12)".
         if(parentCtrl.IsMob && parentCtrl.stBaseLevel.HasValue)
         {
            nameLabel.text = string.Format("{0} ({1})", parentCtrl.fieldPlayer.playerName, parentCtrl.stBaseLevel.Value);
         }
         else
         {
            nameLabel.text = parentCtrl.fieldPlayer.playerName;
         }

         // The guild text is cleared whenever it is not shown, so a previous owner's guild never
         // lingers on a reused panel.
         if(setting.dispGuildName && string.IsNullOrEmpty(parentCtrl.guildName) == false)
         {
            guildLabel.text = parentCtrl.guildName;
         }
         else
         {
            guildLabel.text = string.Empty;
         }
      }





      // =========================================================================
      Color GetNameColor(NameSettingType type, NameLabelSetting setting)
      {
         // A positive EventstaffType turns the name yellow only if the setting allows it; in the
         // table that is true only for Normal, Party and PvpWatching.
         if(0 < parentCtrl.EventstaffType)
         {
            if(setting.enableEventStaffColor)
            {
               return Color.yellow;
            }
         }

         return setting.nameColor;
      }





      // =========================================================================
      public void LifeBarColorChange()
      {
         // This is the same team comparison GetSettingType uses; its color shows only in
         // single-gauge mode.
         if(PlayerController.inst.fieldPlayer.teamType == parentCtrl.fieldPlayer.teamType)
         {
            SetLifebarColor(AllyLifebarColor);
         }
         else
         {
            SetLifebarColor(EnemyLifebarColor);
         }
      }



      // public class -----------------------------------------------
      public class NameLabelSetting
      {
         // readonly ---------------------------------
         public readonly Color nameColor;
         public readonly bool dispGuildName;
         public readonly bool enableEventStaffColor;

         // private ----------------------------------
         protected NameLabelSetting() { }
         /// <summary>
         /// Settings are immutable once built, so the shared static table can be read by every
         /// instance.
         /// </summary>
         public NameLabelSetting(Color nameColor, bool dispGuildName, bool enableEventStaffColor)
         {
            this.nameColor = nameColor;
            this.dispGuildName = dispGuildName;
            this.enableEventStaffColor = enableEventStaffColor;
         }
      }



      // public enum ------------------------------------------------
      public enum NameSettingType
      {
         /// <summary>
         /// Zero means no setting has been applied yet; None has no entry in NameSettingDict.
         /// </summary>
         None = 0,
         Normal,
         Party,
         Mob,
         MobRein,
         MobTargeting,
         MobPvAlly,
         MobPvEnemy,
         PvpAlly,
         PvpEnemy,
         PvpWatching,
         SiegeAlly,
         SiegeFortOwner,
         SiegeEnemy,
      }
   }
}
