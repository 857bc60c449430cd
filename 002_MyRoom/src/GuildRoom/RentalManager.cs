/*
 * Collects rental parameters through setters and sends them all in one facility rental request,
 * reporting the ServerApiResult to the caller.
 */
using UnityEngine;

namespace GuildRoom
{
    public class RentalManager : IRentalManager
    {
        private int m_id;
        private int m_frame_index;
        private int m_day;
        private bool m_is_new_rental;

        public int id { get { return this.m_id; } set { this.m_id = value; } }
        public int frame_index { set { this.m_frame_index = value; } }
        public int day { get { return this.m_day; } set { this.m_day = value; } }
        public bool is_new_rental { set { this.m_is_new_rental = value; } }

        /// <summary>
        /// Sends whatever was set beforehand. Unset ints go as 0 and is_new_rental goes as false.
        /// </summary>
        public Coroutine Rental(System.Action<ServerApiResult> dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.GuildRoomFacilityRental(
                (ServerApiResult result) =>
                {
                    // The counter is lowered before dst runs, so dst already sees it restored.
                    ConnectCounter.GetInstance().MinusCount();
                    dst(result);
                }, this.m_frame_index, this.m_id, this.m_day, this.m_is_new_rental);
        }
    }
}
