/*
 * Label that can mark required fields by putting its text into translated patterns fetched by
 * fixed keys. The base value is passed as the single format argument, so text that was set is
 * stored unmarked and only decorated when read.
 */
using System.Windows.Forms;

namespace SendTo.Controls
{
	public class LabelRequiredMarkable : Label
	{
		private static string TextKeyTextPattern;

		private static string TextKeyAccessiblePattern;

		private static bool ShowRequiredMarker { get; set; }

		public bool RequiredField { get; set; }

		public override string Text
		{
			get
			{
				// The visible marker needs both this instance's RequiredField and the class-wide
				// ShowRequiredMarker, which the static constructor sets to false.
				if (RequiredField && ShowRequiredMarker)
				{
					return string.Format(Translations.TranslationService.Instance.Translate(TextKeyTextPattern), base.Text);
				}
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Declared with new, so only callers holding this type see the marked name; unlike Text,
		/// it ignores ShowRequiredMarker.
		/// </summary>
		public new string AccessibleName
		{
			get
			{
				if (!RequiredField)
				{
					return base.AccessibleName;
				}
				return string.Format(Translations.TranslationService.Instance.Translate(TextKeyAccessiblePattern), base.AccessibleName);
			}
		}

		public LabelRequiredMarkable()
		{
		}

		static LabelRequiredMarkable()
		{
			TextKeyTextPattern = "Label_RequiredFieldPattern";
			ShowRequiredMarker = false;
			TextKeyAccessiblePattern = "AccessibleName_RequiredFieldPattern";
		}
	}
}
