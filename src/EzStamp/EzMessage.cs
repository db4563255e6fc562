/*
 * Lays out a fixed 420 by 150 dialog by hand rather than calling MessageBox, so that it can move
 * the pointer. All three public constructors lead to the private one. It picks the icon, adds one
 * or two buttons through AddButton and records the default in defaultButton. The Shown handlers
 * read that field later, so it must be set before the form is displayed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EzStamp
{
    /// <summary>
    /// The message box of the application: an error, an information or a confirmation. The yes
    /// or OK button answers DialogResult.OK, the no or Cancel button DialogResult.Cancel. With
    /// smartMouse the pointer is put on the default button when the box opens.
    /// </summary>
    public class EzMessage : Form
    {
        public enum ButtonType { YesNo, OkCancel }
        public enum MessageType { Confirmation }

        private Button defaultButton;

        /// <summary>
        /// isError picks the Error or Information icon. A null button set makes the private
        /// constructor show a single OK button.
        /// </summary>
        public EzMessage(bool smartMouse, string caption, string message, bool isError)
            : this(smartMouse, caption, message, null, isError ? MessageBoxIcon.Error : MessageBoxIcon.Information, true)
        {
        }

        public EzMessage(bool smartMouse, string caption, string message)
            : this(smartMouse, caption, message, false)
        {
        }

        public EzMessage(bool smartMouse, string caption, string message, ButtonType buttons, MessageType type, bool defYes)
            : this(smartMouse, caption, message, buttons, MessageBoxIcon.Question, defYes)
        {
        }

        private EzMessage(bool smartMouse, string caption, string message, ButtonType? buttons, MessageBoxIcon icon, bool defYes)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 150);
            PictureBox pic = new PictureBox();
            pic.Image = (icon == MessageBoxIcon.Error ? SystemIcons.Error : icon == MessageBoxIcon.Question ? SystemIcons.Question : SystemIcons.Information).ToBitmap();
            pic.SetBounds(12, 12, 32, 32);
            Label text = new Label();
            text.Text = message;
            text.SetBounds(56, 12, 352, 90);
            Controls.Add(pic);
            Controls.Add(text);
            // A lone OK button sits at x 330, on the right edge: 330 + 78 = 408, which is 12
            // pixels inside the 420 width. With a pair, the affirmative button moves to 250 so the
            // second one can take 330.
            Button yes = AddButton(buttons == null ? "OK" : buttons == ButtonType.YesNo ? "Yes" : "OK", DialogResult.OK, buttons == null ? 330 : 250);
            AcceptButton = yes;
            // A lone button also answers Escape with DialogResult.OK. With a pair, the no button
            // below replaces it.
            CancelButton = yes;
            defaultButton = yes;
            if (buttons != null)
            {
                Button no = AddButton(buttons == ButtonType.YesNo ? "No" : "Cancel", DialogResult.Cancel, 330);
                CancelButton = no;
                // When defYes is false, Enter, the first focus and the smart pointer all go to No
                // or Cancel.
                if (!defYes)
                {
                    AcceptButton = no;
                    defaultButton = no;
                }
            }
            if (smartMouse)
                Shown += delegate { Cursor.Position = defaultButton.PointToScreen(new Point(defaultButton.Width / 2, defaultButton.Height / 2)); };
            Shown += delegate { defaultButton.Focus(); };
        }

        private Button AddButton(string text, DialogResult result, int left)
        {
            Button b = new Button();
            b.Text = text;
            b.DialogResult = result;
            b.SetBounds(left, 112, 78, 26);
            Controls.Add(b);
            return b;
        }
    }
}
