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
            // Delegates to the path overload, so its success result is returned unchanged.
            return LoadSettings(Path.Combine(c8e3607ffda0d98d826337518471f4699, "settings.txt"));
        }
    }
}
