// Stand-in for the phone platform's sound and speech devices: prints each file it is asked to play
// and each text it is asked to speak.
namespace GoalMobile.Plataforma
{
    public class AltoFalante : IAudio, ISpeech
    {
        private readonly Plataforma plataforma;

        public AltoFalante(Plataforma plataforma)
        {
            this.plataforma = plataforma;
        }

        public void PlayAudioFile(string arquivo)
        {
            plataforma.Escreve("play " + arquivo);
        }

        public void Falar(string texto)
        {
            plataforma.Escreve("say " + texto);
        }
    }
}
