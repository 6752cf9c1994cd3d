/*
 * Contract for the speech device; Falar is given the text to speak.
 */
namespace GoalMobile
{
    public interface ISpeech
    {
        void Falar(string texto);
    }
}
