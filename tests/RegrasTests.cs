/*
 * Each test starts a Partida from a saved "level;extraBalls" string and drives it with taps, alert
 * answers and timed shots. It then checks the labels, the timer's interval, the printed sounds and
 * speech, and the saved progress.
 */
using Xamarin.Forms;
using Xunit;

namespace GoalMobile.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the level table, the bonus, the reversed No/Yes buttons and
    /// the goal line.
    /// </summary>
    public class RegrasTests
    {
        /// <summary>
        /// Level n needs n + 1 goals, and the tick interval drops from 500 ms at level 0 to 12 at
        /// level 7. Level 7's text says it keeps the level and pays 7 balls instead.
        /// </summary>
        [Theory]
        [InlineData(0, "1 Goal to the next level", 500)]
        [InlineData(1, "2 Goals to the next level", 400)]
        [InlineData(2, "3 Goals to the next level", 300)]
        [InlineData(3, "4 Goals to the next level", 200)]
        [InlineData(4, "5 Goals to the next level", 100)]
        [InlineData(5, "6 Goals to the next level", 50)]
        [InlineData(6, "7 Goals to the next level", 25)]
        [InlineData(7, "Last level, 7 Goal to gain 7 balls", 12)]
        public void TabelaDeNiveis(int nivel, string gols, double intervalo)
        {
            using (Partida p = new Partida(nivel + ";0"))
            {
                Assert.Equal(gols, p.Texto("textBlockNumberGoalToNextLevel"));
                Assert.Equal(intervalo, DependencyService.Get<IAdvancedTimer>().Interval);
            }
        }

        [Fact]
        public void NoUltimoNivelFicaEGanhaSete()
        {
            using (Partida p = new Partida("7;1"))
            {
                // Six goals leave one of the seven. The seventh keeps level 7 and adds 7 to the 1
                // saved ball, so the save reads "7;8".
                for (int gol = 1; gol < 7; gol++)
                {
                    p.Chuta("goal");
                    p.Espera(p.BolaNoInicio, "the ball back after goal " + gol);
                }
                Assert.Equal("Last level, 1 goal to gain 7 balls", p.Texto("textBlockNumberGoalToNextLevel"));
                p.Chuta("goal");
                p.Responde("You stay in last level but you gain 7 extra Balls", "Ok");
                Assert.Equal("7", p.Texto("textBlockLevel"));
                Assert.Equal("7;8", p.Progresso());
            }
        }

        [Fact]
        public void NaoNosAlertasNaoMudaNada()
        {
            using (Partida p = new Partida("3;2"))
            {
                p.Comando("tap buttonExtraBalls");
                // "Will rest 1" is the 2 saved balls less the one to be added. Answering No here
                // and to the reset leaves 10 attempts and the save "3;2".
                p.Responde("Will rest 1 after add.", "No");
                p.Comando("tap buttonReset");
                p.Responde("Are you sure", "No");
                Assert.Equal("10", p.Texto("textBlockNumberTemptives"));
                Assert.Equal("3", p.Texto("textBlockLevel"));
                Assert.Equal("3;2", p.Progresso());
            }
        }

        [Fact]
        public void TraveDevolveEForaPassa()
        {
            using (Partida p = new Partida("1;0"))
            {
                p.Chuta("post");
                p.Espera(p.BolaNoInicio, "the ball back after the post");
                // A post plays Chute5.wav once. The miss after it adds no sound, nothing is
                // spoken, and level 1 still needs two goals.
                Assert.Equal(1, p.Conta("play Chute5.wav"));
                p.Chuta("miss");
                p.Espera(p.BolaNoInicio, "the ball back after the miss");
                Assert.Equal(1, p.Conta("play Chute5.wav"));
                Assert.Equal(0, p.Conta("say "));
                Assert.Equal("2 Goals to the next level", p.Texto("textBlockNumberGoalToNextLevel"));
            }
        }
    }
}
