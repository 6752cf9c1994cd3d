// Stand-in for the phone platform: sets up Xamarin.Forms, runs the main loop, draws the page at a
// phone's size, shows alerts and runs typed commands. Nothing is drawn on a screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GoalMobile.Plataforma
{
    public class Plataforma : IPlatformServices
    {
        private readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        private readonly List<AlertArguments> alertas = new List<AlertArguments>();
        private readonly List<string> saida = new List<string>();
        private Thread principal;
        private bool rodando = true;

        public App App { get; private set; }

        /// <summary>
        /// Sets up Forms, the sound and speech devices and the alerts, and queues the start of the
        /// app: new App(), every element platform-enabled, the page laid out at 360 by 640.
        /// </summary>
        public void Abre()
        {
            Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new RecursosSistema());
            AltoFalante altoFalante = new AltoFalante(this);
            DependencyService.RegisterSingleton<IAudio>(altoFalante);
            DependencyService.RegisterSingleton<ISpeech>(altoFalante);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (pagina, alerta) =>
            {
                alertas.Add(alerta);
                Escreve("alert [" + alerta.Title + "] " + alerta.Message.Replace("\n", " ") + " (" + string.Join(" / ", new[] { alerta.Accept, alerta.Cancel }.Where(b => b != null)) + ")");
            });
            fila.Add(() =>
            {
                App = new App();
                foreach (VisualElement elemento in App.MainPage.Descendants().Concat(new[] { App.MainPage }).OfType<VisualElement>())
                {
                    elemento.IsPlatformEnabled = true;
                }
                App.MainPage.Layout(new Rectangle(0, 0, 360, 640));
            });
        }

        /// <summary>
        /// The main loop: runs the queued actions in order on this thread until quit.
        /// </summary>
        public void Roda()
        {
            principal = Thread.CurrentThread;
            while (rodando)
            {
                fila.Take()();
            }
        }

        /// <summary>
        /// Prints a line and keeps it, so a test can read what was played, said and shown.
        /// </summary>
        public void Escreve(string linha)
        {
            Console.WriteLine(linha);
            lock (saida)
            {
                saida.Add(linha);
            }
        }

        public string[] Saida()
        {
            lock (saida)
            {
                return saida.ToArray();
            }
        }

        /// <summary>
        /// Runs one typed line on the main loop: tap NAME, show, quit, or the name of a button of
        /// an open alert.
        /// </summary>
        public void Comando(string linha)
        {
            string texto = linha.Trim();
            string[] partes = texto.Split(' ');
            Page pagina = App.MainPage;
            if (partes[0] == "tap" && partes.Length == 2)
            {
                View vista = pagina.FindByName<object>(partes[1]) as View;
                List<TapGestureRecognizer> toques = vista?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (toques == null || toques.Count == 0)
                {
                    Escreve("nothing to tap: " + partes[1]);
                }
                toques?.ForEach(toque => toque.SendTapped(vista));
            }
            else if (texto == "show")
            {
                Escreve(string.Join(" | ", pagina.Descendants().OfType<Label>().Select(l => l.Text)));
                Escreve("trave " + pagina.FindByName<View>("trave").Bounds + " ellipse " + pagina.FindByName<View>("ellipse").Bounds);
            }
            else if (texto == "quit")
            {
                rodando = false;
                MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
                DependencyService.Get<IAdvancedTimer>().StopTimer();
            }
            else
            {
                AlertArguments alerta = alertas.FirstOrDefault(a => a.Accept == texto || a.Cancel == texto);
                if (alerta == null)
                {
                    Escreve("unknown command: " + linha);
                    return;
                }
                alertas.Remove(alerta);
                alerta.SetResult(alerta.Accept == texto);
            }
        }

        public bool IsInvokeRequired
        {
            get { return Thread.CurrentThread != principal; }
        }

        public string RuntimePlatform
        {
            get { return "Console"; }
        }

        public OSAppTheme RequestedTheme
        {
            get { return OSAppTheme.Unspecified; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            fila.Add(action);
        }

        public Ticker CreateTicker()
        {
            return new TickerParado();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            return 14;
        }

        /// <summary>
        /// A Label is 8 units a character wide and 20 high; any other view is its requested size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            Label label = view as Label;
            if (label != null)
            {
                return new SizeRequest(new Size(8 * (label.Text ?? "").Length, 20));
            }
            return new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));
        }

        public void OpenUriAction(Uri uri)
        {
            Escreve("open " + uri);
        }

        public void QuitApplication()
        {
            Comando("quit");
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer relogio = null;
            relogio = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                {
                    relogio.Dispose();
                }
            }), null, interval, interval);
        }

        public string GetHash(string input)
        {
            throw new NotSupportedException();
        }

        public string GetMD5Hash(string input)
        {
            throw new NotSupportedException();
        }

        public Color GetNamedColor(string name)
        {
            throw new NotSupportedException();
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException();
        }
    }
}
