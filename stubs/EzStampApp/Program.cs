// Stand-in for the installed application EzStamp.exe, which is not here: it only carries the
// file version (set in the project) that the setup wizard checks on an existing install.
namespace EzStampApp
{
    static class Program
    {
        static void Main()
        {
        }
    }
}
