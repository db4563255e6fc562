using System.Windows.Forms;

namespace GarroTix.Controls
{
    /// <summary>
    /// The picture box that shows the setup's progress bar image.
    /// </summary>
    public class DBPicBox : PictureBox
    {
    }
}
