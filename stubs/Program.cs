// Stand-in for the phone platform: starts the game in a console and reads typed commands.
using System;
using System.Threading;
using Xamarin.Forms;

namespace GoalMobile.Plataforma
{
    public static class Program
    {
        public static void Main()
        {
            Plataforma plataforma = new Plataforma();
            plataforma.Abre();
            new Thread(() =>
            {
                string linha;
                while ((linha = Console.ReadLine()) != null)
                {
                    string comando = linha;
                    Device.BeginInvokeOnMainThread(() => plataforma.Comando(comando));
                }
                Device.BeginInvokeOnMainThread(() => plataforma.Comando("quit"));
            }) { IsBackground = true }.Start();
            plataforma.Roda();
        }
    }
}
