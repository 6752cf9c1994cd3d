/*
 * Contract for the sound device, given the name of a file to play.
 */
namespace GoalMobile
{
    public interface IAudio
    {
        void PlayAudioFile(string arquivo);
    }
}
