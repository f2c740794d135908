using UnityEngine;

namespace BriveTor.DevTools.Reporter
{
    /// <summary>Whether the game keeps its history saved as it runs (Settings holds it), kept in PlayerPrefs.</summary>
    public class ReporterManager
    {
        public static readonly ReporterManager Instance = new ReporterManager();

        public static bool save_history
        {
            get => Settings.saveHistory;
            set => Settings.saveHistory = value;
        }

        public void SaveSettings()
        {
            PlayerPrefs.SetInt("saveHistory", Settings.saveHistory ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
