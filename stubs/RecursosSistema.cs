// Stand-in for the phone platform's system resources, which Application asks for: there are none.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GoalMobile.Plataforma
{
    public class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
