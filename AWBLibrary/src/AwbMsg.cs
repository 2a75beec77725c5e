/*
 * Wraps MessageBox so every dialog carries the application title, with an optional suffix after "
 * - ". The yes/no variants return the user's DialogResult for the caller to act on.
 */
using System.Windows.Forms;

namespace AWBLibrary
{
    public sealed class AwbMsg
    {
        private static readonly string appTitle = "AstroWorkBench";
        public enum MsgType
        {
            Info,
            Warning,
            Errors,
            FatalError
        }

        public static void MsgFatal(string pErr, string pMethod)
        {
            // Resets the cursor so that a wait cursor set earlier, for example by
            // FieldValidation.UtlChangeCursor, does not stay over the error dialog.
            Cursor.Current = Cursors.Default;
            MessageBox.Show("The following unexpected error has occurred:\n\n" + pErr +
                                "\n\nCaught in method: " + pMethod, appTitle,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void MsgOK(string pMsg, string pTitle = "")
        {
            string title;

            // A null or empty pTitle gives just the application title; otherwise "Validation",
            // say, gives "AstroWorkBench - Validation".
            if (string.IsNullOrEmpty(pTitle))
                title = appTitle;
            else
                title = appTitle + " - " + pTitle;

            MessageBox.Show(pMsg, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult MsgYesNo(string pMsg, string pTitle = "")
        {
            string title;

            if (string.IsNullOrEmpty(pTitle))
                title = appTitle;
            else
                title = appTitle + " - " + pTitle;

            return MessageBox.Show(pMsg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult MsgYesNoCancel(string pMsg, string pTitle = "")
        {
            string title;

            if (string.IsNullOrEmpty(pTitle))
                title = appTitle;
            else
                title = appTitle + " - " + pTitle;

            return MessageBox.Show(pMsg, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }
    }
}
