/*
 * Checks that BlobMaker.Open refuses an image written under another tag. The test creates and
 * closes an empty image tagged "Application", then opens it under "Xceed". Each attempt must fail
 * with a message containing "mismatch".
 */
using System.IO;
using Xunit;

namespace EzStamp.Tests
{
    public class BlobMakerTests
    {
        [Fact]
        public void AnImageWithAnotherTagIsRefused()
        {
            AppSettings app = new AppSettings();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            BlobMaker blob = new BlobMaker(file, "Application", app.PNBK, app.PNCK);
            Assert.True(blob.Create(true, true), blob.ErrorMessage);
            Assert.True(blob.Update(), blob.ErrorMessage);
            blob.Close(false);

            blob = new BlobMaker(file, "Xceed", app.PNBK, app.PNCK);
            Assert.False(blob.Open());
            Assert.Contains("mismatch", blob.ErrorMessage);
            // The refused image was closed, so a second try is refused for its tag again.
            Assert.False(blob.Open());
            Assert.Contains("mismatch", blob.ErrorMessage);
        }
    }
}
