// Stand-in for the Windows Script Host COM library (IWshRuntimeLibrary), which has no COM
// server on this host: a shortcut is saved as a small text file whose first line is the target.
using System;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string path)
        {
            return new Shortcut(path);
        }

        private sealed class Shortcut : IWshShortcut
        {
            private readonly string path;

            public Shortcut(string path)
            {
                this.path = path;
            }

            public string TargetPath { get; set; } = string.Empty;

            public void Save()
            {
                File.WriteAllText(path, TargetPath + Environment.NewLine);
            }
        }
    }
}
