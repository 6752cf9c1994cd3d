// Stand-in for the phone platform's animation ticker: it has no system clock, so every animation
// (RotateTo, LayoutTo) ends at once.
using Xamarin.Forms.Internals;

namespace GoalMobile.Plataforma
{
    public class TickerParado : Ticker
    {
        public override bool SystemEnabled
        {
            get { return false; }
        }

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }
}
