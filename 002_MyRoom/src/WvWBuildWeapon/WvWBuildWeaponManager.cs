/*
 * Keeps one shared instance that loads the build-weapon menu entries for an object ID from global
 * menu data and checks held crystals against a cost.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WvWBuildWeapon
{
    public class WvWBuildWeaponManager
    {
        public static WvWBuildWeaponManager inst;

        public WvWBuildWeaponMenu BuildMenu { get; set; }

        public int PossessionCrystal
        {
            get;
            set;
        }

        public List<WvWControlObjectMenuElement> buildWeaponList { get; protected set; }

        public int wvwObjID { get; protected set; }

        #region Manager..

        /// <summary>
        /// Any earlier instance is replaced, so its crystal count and list are dropped;
        /// buildWeaponList stays null until Init runs.
        /// </summary>
        public static WvWBuildWeaponManager Create()
        {
            if (inst != null)
            {
                inst = null;
            }

            inst = new WvWBuildWeaponManager();

            return inst;
        }

        /// <summary>
        /// Does nothing when no instance exists.
        /// </summary>
        public static void Destroy()
        {
            if (inst == null)
            {
                return;
            }
            inst.buildWeaponList = null;

            inst = null;
        }

        public void Init(int wvwObjID)
        {
            this.wvwObjID = wvwObjID;

            this.buildWeaponList = GlobalResources.GLOBAL_RESOURCES.wvwControlObjectMenuData.findMenuList(wvwObjID);
        }

        public bool CheckEnoughCrystal(int needCrystal)
        {
            // An equal amount passes: needing 5 while holding 5 returns true.
            return needCrystal <= this.PossessionCrystal;
        }
        #endregion
    }
}
