/*
 * Loads settings from settings.txt in the _dirDataForced folder through the overload that takes a
 * path.
 */
using System.IO;

namespace BririLor
{
    public partial class AppSettings
    {
        /// <summary>
        /// Load settings.txt
        /// </summary>
        public bool LoadSettings()
        {
            // Passes on the overload's success result unchanged.
            return LoadSettings(Path.Combine(_dirDataForced, "settings.txt"));
        }
    }
}
