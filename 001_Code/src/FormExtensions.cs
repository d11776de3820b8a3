/*
 * Sets a form's caption from a dialog text key, using the shared TranslationService instance.
 */
using System.Windows.Forms;

using Brainloop.Client.Tools.Helpers;

using SendTo.Translations;

namespace SendTo
{
   public static class FormExtensions
   {
      public static void SetTitle(this Form form, string textkeyDialogName)
      {
         // The pattern key is fixed, so only the dialog key differs between forms.
         form.Text = WindowsFormTitleUtil.GetTitle(TranslationService.Instance, "DefaultDialogTitlePattern", textkeyDialogName);
      }
   }
}
