/*
 * Contract for saved progress: SaveLevel stores the level and extra balls, and GetLevel reads them
 * back.
 */
namespace GoalMobile
{
    public interface IPlatformPreferences
    {
        string GetLevel();
        void SaveLevel(string level, string extraBalls);
    }
}
