using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CalraNex;
using GoalMobile;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GoalMobile.Tests
{
    /// <summary>
    /// One game started the way the console start does it, with the saved progress in a folder of
    /// the test's own, the welcome alert answered.
    /// </summary>
    public sealed class Partida : IDisposable
    {
        public readonly Plataforma.Plataforma Plataforma = new Plataforma.Plataforma();
        public readonly string Pasta;

        public Partida(string progresso, string pasta = null)
        {
            Pasta = pasta ?? Directory.CreateTempSubdirectory("goalmobile").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Pasta);
            Plataforma.Abre();
            if (progresso != null)
            {
                string[] campos = progresso.Split(';');
                DependencyService.Get<IPlatformPreferences>().SaveLevel(campos[0], campos[1]);
            }
            new Thread(Plataforma.Roda) { IsBackground = true }.Start();
            Responde("Welcome to Goal Mobile", "Ok");
        }

        public Page1 Pagina
        {
            get { return (Page1)Plataforma.App.MainPage; }
        }

        public View Vista(string nome)
        {
            return Pagina.FindByName<View>(nome);
        }

        public string Texto(string nome)
        {
            return Na(() => ((Label)Vista(nome)).Text);
        }

        public T Campo<T>(string nome)
        {
            return (T)typeof(Page1).GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Pagina);
        }

        public int Conta(string linha)
        {
            return Plataforma.Saida().Count(l => l.Contains(linha));
        }

        public string Progresso()
        {
            return DependencyService.Get<IPlatformPreferences>().GetLevel();
        }

        /// <summary>
        /// Runs on the main loop and waits for the result.
        /// </summary>
        public T Na<T>(Func<T> acao)
        {
            TaskCompletionSource<T> resultado = new TaskCompletionSource<T>();
            Plataforma.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    resultado.SetResult(acao());
                }
                catch (Exception erro)
                {
                    resultado.SetException(erro);
                }
            });
            Assert.True(resultado.Task.Wait(TimeSpan.FromSeconds(10)), "the main loop did not answer");
            return resultado.Task.Result;
        }

        public void Comando(string linha)
        {
            Na(() => { Plataforma.Comando(linha); return true; });
        }

        public void Espera(Func<bool> condicao, string oQue, int segundos = 30)
        {
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            while (!Na(condicao))
            {
                Assert.True(DateTime.Now < limite, "waited " + segundos + " s for " + oQue);
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Waits for an alert that holds the text, then presses the button.
        /// </summary>
        public void Responde(string texto, string botao)
        {
            Espera(() => Conta(texto) > 0, "an alert with \"" + texto + "\"");
            Comando(botao);
        }

        public bool BolaNoInicio()
        {
            return Vista("ellipse").X == Vista("gridFutebol").Width - 57 && !Campo<bool>("flagBola");
        }

        /// <summary>
        /// Taps the ball at the first moment the goal line is sure to give one of the wanted
        /// results ("goal", "post" or "miss") even a tick early or late, then waits for it to leave.
        /// The page's aim, goal direction and cycle counters are read only to time the tap.
        /// </summary>
        public void Chuta(params string[] resultados)
        {
            Espera(() =>
            {
                int ticks = Campo<int>("ciclosAIgnorar") + 1 + 5 * (Campo<int>("qtdCiclosPorNivel") + 1);
                if (!BolaNoInicio() || !new[] { ticks - 1, ticks, ticks + 1 }.All(n => resultados.Contains(Preve(n))))
                {
                    return false;
                }
                Plataforma.Comando("tap ellipse");
                return true;
            }, "a moment to shoot for " + string.Join(" or ", resultados));
            Espera(() => !BolaNoInicio(), "the ball to leave");
        }

        /// <summary>
        /// What the goal line gives if the ball is shot now and meets it after the given ticks: the
        /// goal moves and bounces as timer_Tick moves it, the ball along the path of its aim.
        /// </summary>
        private string Preve(int ticks)
        {
            View trave = Vista("trave");
            int topo = (int)trave.Y;
            int direcao = Campo<int>("direcaoTrave");
            int passo = (int)(10 - 1.2 * int.Parse(((Label)Vista("textBlockLevel")).Text));
            for (int i = 0; i < ticks; i++)
            {
                direcao = topo >= Vista("gridFutebol").Height - trave.Height ? 2 : topo <= 0 ? 1 : direcao;
                topo += direcao == 1 ? passo : -passo;
            }
            int bola = (int)Vista("ellipse").Y + 5 * new[] { -20, -10, 0, 10, 20 }[Campo<int>("angulo")];
            if (bola >= topo && bola + 57 <= topo + trave.Height)
            {
                return "goal";
            }
            return bola > topo + trave.Height || bola + 57 < topo ? "miss" : "post";
        }

        public void Dispose()
        {
            Comando("quit");
        }
    }
}
