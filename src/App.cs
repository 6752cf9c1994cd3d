/*
 * Starts the app with a new Page1 as its main page.
 */
using CalraNex;
using Xamarin.Forms;

namespace GoalMobile
{
    public class App : Application
    {
        public App()
        {
            MainPage = new Page1();
        }
    }
}
