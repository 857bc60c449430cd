/*
 * Builds a mob list window by calling builder steps in a fixed order and returning the finished
 * window.
 */
using UnityEngine;

namespace MobBook {
    public class MobListWindowDirector {
        public MobListWindow Create(IMobListWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetLeftTitleText();
            builder.SetMobs();
            builder.SetBackButtonCommand();

            return builder.GetWindow();
        }
    }
}
