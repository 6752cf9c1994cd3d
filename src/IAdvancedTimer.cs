/*
 * Contract for the game clock: set its interval, tick handler and repeat, then start or stop it.
 */
using System;

namespace GoalMobile
{
    public interface IAdvancedTimer
    {
        void InitTimer(int interval, EventHandler tick, bool autoReset);
        void StartTimer();
        void StopTimer();
        double Interval { get; set; }
    }
}
