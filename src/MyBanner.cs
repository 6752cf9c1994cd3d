using Xamarin.Forms;

namespace GoalMobile
{
    /// <summary>
    /// The ad banner of the header. Each platform draws the ad; the ad service is not part of this
    /// project.
    /// </summary>
    public class MyBanner : View
    {
    }
}
