/*
 * Reports crystals as the possession money held by an internal PossessionMoneyAcquisition;
 * UpdateStart is forwarded to it, so crystal returns whatever value that object last fetched.
 */
using System;
using UnityEngine;
using MyRoom;

namespace WvWRank
{
    public class CrystalAcquisition : ICrystalAcquisition
    {
        private IPossessionMoneyAcquisition m_money_acquisition = new PossessionMoneyAcquisition();

        public int crystal
        {
            get { return this.m_money_acquisition.possession_money; }
        }

        public Coroutine UpdateStart(Action dst)
        {
            return m_money_acquisition.UpdateStart(dst);
        }
    }
}
