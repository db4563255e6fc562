/*
 * Starting the wizard on an empty folder must show only the missing-setup-file error and leave the
 * form disposed.
 */
using System.IO;
using Xunit;

namespace EzStamp.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutSetupDataTheWizardReportsAndCloses()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            Wizard w = new Wizard(dir).Run();
            Assert.Equal(new[] { "Initialization Error: A required setup file (EzSetup.dat) is missing." }, w.Messages);
            Assert.True(w.Form.IsDisposed);
        }
    }
}
