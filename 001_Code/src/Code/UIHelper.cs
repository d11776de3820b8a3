using System.Windows.Forms;

namespace SendTo
{
    /// <summary>
    /// Reads the numbers typed into the dialogs; an invalid one is marked on the control being edited.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Returns the hour (0 to 24), or -1 if the text is none.
        /// </summary>
        public static int ParseHour(string text, ErrorProvider errorProvider)
        {
            return Parse(text, 0, 24, errorProvider);
        }

        /// <summary>
        /// Returns the minutes (1 to 999), or -1 if the text is none.
        /// </summary>
        public static int ParseMinutes(string text, ErrorProvider errorProvider)
        {
            return Parse(text, 1, 999, errorProvider);
        }

        private static int Parse(string text, int minimum, int maximum, ErrorProvider errorProvider)
        {
            int value;
            bool valid = int.TryParse(text.Trim(), out value) && value >= minimum && value <= maximum;
            var form = errorProvider.ContainerControl as Form;
            if (form != null && form.ActiveControl != null)
            {
                errorProvider.SetError(form.ActiveControl, valid ? string.Empty : minimum + " - " + maximum);
            }

            return valid ? value : -1;
        }
    }
}
