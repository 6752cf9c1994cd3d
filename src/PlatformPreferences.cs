/*
 * Keeps progress in one text file. GetLevel returns the whole file as it stands, and SaveLevel
 * overwrites it after creating its folder. Both get the path from Arquivo, so a save is read back
 * by later games, even in a new process.
 */
using System;
using System.IO;
using GoalMobile;
using Xamarin.Forms;

[assembly: Dependency(typeof(PlatformPreferences))]
namespace GoalMobile
{
    /// <summary>
    /// Saved progress, "level;extraBalls", in a file of the app's data folder; "0;0" until the
    /// first save.
    /// </summary>
    public class PlatformPreferences : IPlatformPreferences
    {
        private static string Arquivo()
        {
            // On Linux the local application data folder follows XDG_DATA_HOME, which is how each
            // test game gets a folder of its own.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GoalMobile", "level.txt");
        }

        public string GetLevel()
        {
            string arquivo = Arquivo();
            return File.Exists(arquivo) ? File.ReadAllText(arquivo) : "0;0";
        }

        public void SaveLevel(string level, string extraBalls)
        {
            string arquivo = Arquivo();
            // WriteAllText fails if the GoalMobile folder is missing, and CreateDirectory does
            // nothing if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(arquivo));
            File.WriteAllText(arquivo, level + ";" + extraBalls);
        }
    }
}
