/*
 * Builds a race select window in a fixed order, setting both commands before the races are filled.
 */
using UnityEngine;

namespace MobBook {
    public class RaceSelectWindowDirector {
        public RaceSelectWindow Create(IRaceSelectWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetRaceBarCommand();
            builder.SetBackButtonCommand();
            builder.SetRaces();

            return builder.GetWindow();
        }
    }
}
