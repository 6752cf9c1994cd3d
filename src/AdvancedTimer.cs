using System;
using System.Timers;
using GoalMobile;
using Xamarin.Forms;

[assembly: Dependency(typeof(AdvancedTimer))]
namespace GoalMobile
{
    /// <summary>
    /// The game clock. Ticks arrive on a background thread; the tick handler hands its work to the
    /// main thread. InitTimer replaces the handler, so only the last page that set it ticks.
    /// </summary>
    public class AdvancedTimer : IAdvancedTimer
    {
        private readonly Timer timer = new Timer();
        private EventHandler tick;

        public AdvancedTimer()
        {
            timer.Elapsed += (sender, e) => tick?.Invoke(sender, e);
        }

        public void InitTimer(int interval, EventHandler tick, bool autoReset)
        {
            timer.Interval = interval;
            timer.AutoReset = autoReset;
            this.tick = tick;
        }

        public void StartTimer()
        {
            timer.Start();
        }

        public void StopTimer()
        {
            timer.Stop();
        }

        public double Interval
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }
    }
}
