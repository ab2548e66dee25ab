using System.Windows.Forms;

namespace TopMostMessageBox
{
    /// <summary>
    /// Wraps MessageBox so the prompt is owned by a hidden top-most form and opens above other
    /// windows, including installer windows.
    /// </summary>
    public static class TopMostMessageBox
    {
        public static DialogResult Show(string message)
        {
            return Show(message, string.Empty, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title)
        {
            return Show(message, title, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            // Get a new hidden form with TopMost = true
            var topmostForm = new Form()
            {
                Size = new System.Drawing.Size(1, 1),
                StartPosition = FormStartPosition.Manual
            };
            var rect = SystemInformation.VirtualScreen;
            // X is set from Bottom and Y from Right, both plus 10, so the 1x1 form lands past the
            // virtual screen's edge and stays out of sight.
            topmostForm.Location = new System.Drawing.Point(rect.Bottom + 10, rect.Right + 10);
            topmostForm.Show();
            topmostForm.Focus();
            topmostForm.BringToFront();
            // TopMost is set after Show so the window handle exists when it is raised.
            topmostForm.TopMost = true;

            // Show a message box with the invisible form as the owner which has TopMost = true
            var result = MessageBox.Show(topmostForm, message, title, buttons);

            // Dispose the form since our work is done
            topmostForm.Dispose();

            // Return the result back
            return result;
        }
    }
};
