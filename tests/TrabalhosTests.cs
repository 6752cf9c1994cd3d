/*
 * Plays each job of the game through a Partida. Each test checks what the page shows, what the
 * platform printed and what was saved. Chuta, Espera and Responde poll on the main loop until the
 * game reaches a state, so each test keeps to the timer's own pace.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xunit;

namespace GoalMobile.Tests
{
    /// <summary>
    /// One test a job of the game, each through a game started as the console start does it.
    /// </summary>
    public class TrabalhosTests
    {
        [Fact]
        public void AbreNoProgressoSalvo()
        {
            // Level 7 shows the last level's text and the shortest interval, 12, and the 3 extra
            // balls leave the attempts at 10.
            using (Partida p = new Partida("7;3"))
            {
                Assert.Equal("7", p.Texto("textBlockLevel"));
                Assert.Equal("10", p.Texto("textBlockNumberTemptives"));
                Assert.Equal("Last level, 7 Goal to gain 7 balls", p.Texto("textBlockNumberGoalToNextLevel"));
                Assert.Equal(12, DependencyService.Get<IAdvancedTimer>().Interval);
                double altura = p.Na(() => p.Vista("canvasGramado").Height);
                // The ball starts at the right edge, 360 - 57 = 303, with its 57-unit square
                // centred on the pitch's height.
                Assert.Equal(new Rectangle(360 - 57, altura / 2 - 57 / 2.0, 57, 57), p.Na(() => p.Vista("ellipse").Bounds));
                p.Espera(() => p.Vista("imageHelp").IsVisible, "the help image");
                // Gives a second welcome alert time to appear, so a count of one means it came
                // only once.
                Thread.Sleep(500);
                Assert.Equal(1, p.Conta("Welcome to Goal Mobile"));
            }
        }

        [Fact]
        public void GolSobeEDesceEBolaMira()
        {
            using (Partida p = new Partida("5;0"))
            {
                List<double> topos = new List<double>();
                HashSet<double> miras = new HashSet<double>();
                double limite = p.Na(() => p.Vista("gridFutebol").Height - p.Vista("trave").Height);
                p.Espera(() =>
                {
                    topos.Add(p.Vista("trave").Y);
                    miras.Add(p.Vista("ellipse").Rotation);
                    // Polling stops once a top at or past the bottom limit is later followed by
                    // one at or above 0, which is one full sweep down and back up.
                    int fundo = topos.FindIndex(y => y >= limite);
                    return fundo >= 0 && topos.Skip(fundo).Any(y => y <= 0);
                }, "the goal to reach the bottom and come back to the top");
                // The goal may pass an edge by less than one step before it turns. At level 5 a
                // step is (int)(10 - 1.2 * 5) = 4, which is also the smallest nonzero move between
                // two polls.
                Assert.InRange(topos.Min(), -4, 0);
                Assert.InRange(topos.Max(), limite, limite + 4);
                Assert.Equal(4, topos.Zip(topos.Skip(1), (a, b) => System.Math.Abs(b - a)).Where(d => d > 0).Min());
                // The rotation only takes the five aim angles, and at least two of them must be
                // seen.
                Assert.Subset(new HashSet<double> { 45, 22, 0, -22, -45 }, miras);
                Assert.True(miras.Count > 1, "the aim never changed");
            }
        }

        [Fact]
        public void ChuteGastaTentativaESegueAMira()
        {
            using (Partida p = new Partida("2;0"))
            {
                double inicio = p.Na(() => p.Vista("ellipse").Y);
                // Taps and reads the rotation in one main-loop action, so the aim recorded is the
                // one the shot took.
                double mira = p.Na(() =>
                {
                    p.Plataforma.Comando("tap ellipse");
                    return p.Vista("ellipse").Rotation;
                });
                // The shot spends one of the 10 attempts and plays Chute3.wav.
                Assert.Equal("9", p.Texto("textBlockNumberTemptives"));
                Assert.Equal(1, p.Conta("play Chute3.wav"));
                p.Espera(() => p.Vista("ellipse").X < 360 - 57, "the ball to move");
                // The first tick moves the ball 50 left, and up or down by its aim: 45 degrees
                // gives -20, 22 gives -10, 0 none, -22 gives 10 and -45 gives 20. For example, a
                // start Y of 291.5 aimed at 45 gives (253, 271).
                Assert.Equal(new Point(360 - 57 - 50, (int)inicio + new Dictionary<double, int> { { 45, -20 }, { 22, -10 }, { 0, 0 }, { -22, 10 }, { -45, 20 } }[mira]),
                    p.Na(() => p.Vista("ellipse").Bounds.Location));
                // A tap while the ball is in flight spends no attempt and plays no sound.
                p.Comando("tap ellipse");
                Assert.Equal("9", p.Texto("textBlockNumberTemptives"));
                Assert.Equal(1, p.Conta("play Chute3.wav"));
            }
        }

        [Fact]
        public void GolContaEBolaVolta()
        {
            using (Partida p = new Partida("1;0"))
            {
                p.Chuta("goal");
                // Level 1 needs two goals, so one goal is spoken and leaves the singular "1 goal".
                p.Espera(() => p.Conta("say Goooo") == 1, "the goal to be spoken");
                Assert.Equal("1 goal to the next level", p.Texto("textBlockNumberGoalToNextLevel"));
                p.Espera(p.BolaNoInicio, "the ball back at its start");
                // Chute5.wav sounds for a post, so a goal plays none.
                Assert.Equal(0, p.Conta("play Chute5.wav"));
            }
        }

        [Fact]
        public void SobeDeNivelComBonus()
        {
            using (Partida p = new Partida("0;2"))
            {
                p.Chuta("goal");
                // One goal passes level 0, and the bonus ball joins the 2 saved, so "0;2" becomes
                // "1;3". The attempts go back to 10 and the interval becomes level 1's 400.
                p.Responde("You pass to level 1 You gain 1 extra Balls", "Ok");
                Assert.Equal(1, p.Conta("play Ganhou.wav"));
                Assert.Equal("1;3", p.Progresso());
                Assert.Equal("1", p.Texto("textBlockLevel"));
                Assert.Equal("10", p.Texto("textBlockNumberTemptives"));
                Assert.Equal("2 Goals to the next level", p.Texto("textBlockNumberGoalToNextLevel"));
                Assert.Equal(400, DependencyService.Get<IAdvancedTimer>().Interval);
            }
        }

        [Fact]
        public void FimDeJogoAposOUltimoChuteMesmoComGol()
        {
            using (Partida p = new Partida("2;5"))
            {
                // Nine shots that are not goals leave one attempt of the ten.
                for (int i = 0; i < 9; i++)
                {
                    p.Chuta("miss", "post");
                    p.Espera(p.BolaNoInicio, "the ball back at its start");
                }
                p.Chuta("goal");
                // The tenth shot scores, yet spending the last attempt ends the game. The attempts
                // go back to 10, while the level, its goal count and the saved "2;5" stay as they
                // were.
                p.Responde("[Game Over] Try Again", "Ok");
                Assert.Equal(1, p.Conta("play Fechou.wav"));
                Assert.Equal("10", p.Texto("textBlockNumberTemptives"));
                Assert.Equal("2", p.Texto("textBlockLevel"));
                Assert.Equal("3 Goals to the next level", p.Texto("textBlockNumberGoalToNextLevel"));
                Assert.Equal("2;5", p.Progresso());
            }
        }

        [Fact]
        public void BolaExtraViraTentativa()
        {
            using (Partida p = new Partida("0;0"))
            {
                p.Comando("tap buttonExtraBalls");
                // With "0;0" there is no extra ball to add, so only an Ok alert shows.
                p.Responde("There is no extra ball", "Ok");
            }
            using (Partida p = new Partida("3;2"))
            {
                p.Comando("tap buttonExtraBalls");
                // Yes moves one of the 2 saved balls into the attempts, so 10 becomes 11 and the
                // save becomes "3;1".
                p.Responde("Will rest 1 after add.", "Yes");
                Assert.Equal("11", p.Texto("textBlockNumberTemptives"));
                Assert.Equal("3;1", p.Progresso());
            }
        }

        [Fact]
        public void ReiniciaDoZero()
        {
            using (Partida p = new Partida("4;6"))
            {
                p.Comando("tap buttonReset");
                // Yes clears the save to "0;0" and takes the page back to level 0 with its 500
                // interval.
                p.Responde("Are you sure", "Yes");
                Assert.Equal("0;0", p.Progresso());
                Assert.Equal("0", p.Texto("textBlockLevel"));
                Assert.Equal("1 Goal to the next level", p.Texto("textBlockNumberGoalToNextLevel"));
                Assert.Equal(500, DependencyService.Get<IAdvancedTimer>().Interval);
            }
        }

        [Fact]
        public void AjudaAbreOEndereco()
        {
            using (Partida p = new Partida("0;0"))
            {
                p.Comando("tap imageHelp");
                // The help image opens its address through the platform, which prints it as an
                // "open" line.
                Assert.Equal(1, p.Conta("open http://apps.example/goalmobile"));
            }
        }

        [Fact]
        public void ProgressoSobreviveAoReinicio()
        {
            string pasta;
            // Nothing is saved yet, so level 0 and "0;0" are read, and the folder is kept for the
            // next two games.
            using (Partida p = new Partida(null))
            {
                Assert.Equal("0", p.Texto("textBlockLevel"));
                Assert.Equal("0;0", p.Progresso());
                pasta = p.Pasta;
            }
            using (Partida p = new Partida("3;2", pasta))
            {
                p.Comando("tap buttonExtraBalls");
                p.Responde("Will rest 1 after add.", "Yes");
            }
            // Null progress writes nothing, so this game opens on the "3;1" saved before it: level
            // 3, with 0 balls left after one more.
            using (Partida p = new Partida(null, pasta))
            {
                Assert.Equal("3", p.Texto("textBlockLevel"));
                p.Comando("tap buttonExtraBalls");
                p.Responde("Will rest 0 after add.", "No");
            }
        }

        [Fact]
        public void CabecalhoTemOBanner()
        {
            using (Partida p = new Partida("0;0"))
            {
                Assert.IsType<MyBanner>(p.Na(() => ((Layout<View>)p.Vista("painelCabecalho")).Children[0]));
            }
        }
    }
}
