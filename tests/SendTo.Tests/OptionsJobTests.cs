using System;
using System.Linq;
using System.Windows.Forms;
using Evdavex.Globalization;
using SendTo.Code.Enums;
using SendTo.Controls;
using Xunit;

namespace SendTo.Tests
{
    /// <summary>
    /// The options (G6): stored and clamped values, the sync tab and the language.
    /// </summary>
    public class OptionsJobTests
    {
        public OptionsJobTests()
        {
            StandIn.UseFreshSettings();
            Program._servers = new Server[0];
        }

        private static void ShowOptions(Action<OptionsDialog> change)
        {
            using (var dialog = new OptionsDialog())
            using (new DialogDriver(form =>
            {
                if (form != dialog)
                {
                    return false;
                }

                change(dialog);
                form.BeginInvoke((Action)DialogDriver.Control<Button>(form, "btnOK").PerformClick);
                return true;
            }))
            {
                dialog.ShowDialog();
            }
        }

        [Fact]
        public void OptionsAreStoredClampedAndTheSyncIntervalReachesTheSync()
        {
            Program._settings.AddSyncSettings(new SyncSettings(new Recent("example.com / /DR", 5, 4, true), "/tmp", SyncMethod.TwoWaySync, 10));

            ShowOptions(dialog =>
            {
                DialogDriver.Control<DescValueUnit>(dialog, "dvuTimeout").Value = "0";
                DialogDriver.Control<DescValueUnit>(dialog, "dvuBufferSize").Value = "1000";
                DialogDriver.Control<CheckBox>(dialog, "cbAlwaysUseCRCCheck").Checked = true;
                DialogDriver.Control<CheckBox>(dialog, "cbEnableProxy").Checked = true;
                DialogDriver.Control<CheckBox>(dialog, "syncEnabledCheckBox").Checked = true;
                DialogDriver.Control<MaskedTextBox>(dialog, "syncMinutesMaskedTextBox").Text = "15";
            });

            var stored = new Settings();
            Assert.Equal(1, stored.APITimeout);
            Assert.Equal(512000, stored.BufferSize);
            Assert.True(stored.ForceCRCCheck && stored.UseProxy && stored.EnableSync);
            Assert.Equal(15, stored.GetSyncSettings().Minutes);
        }

        [Fact]
        public void SeparatorLinesStandBesideTheirTitles()
        {
            int topLine = 0, bottomLine = -1;
            ShowOptions(dialog =>
            {
                var separator = DialogDriver.Control<HorizontalSeparatorWithTitle>(dialog, "sep1");
                topLine = DialogDriver.Control<Panel>(separator, "panTop").Left;
                bottomLine = DialogDriver.Control<Panel>(separator, "panBottom").Left;
            });

            Assert.True(topLine > 0);
            Assert.Equal(topLine, bottomLine);
        }

        [Fact]
        public void GetCustomersWithoutServersLeavesTheListEmpty()
        {
            Exception failure = null;
            ShowOptions(dialog =>
            {
                var tabs = DialogDriver.Control<TabControl>(dialog, "optionsTabControl");
                tabs.SelectedTab = tabs.TabPages[1];
                DialogDriver.Control<CheckBox>(dialog, "syncEnabledCheckBox").Checked = true;
                failure = Record.Exception(DialogDriver.Control<Button>(dialog, "syncGetCustomersButton").PerformClick);
            });

            Assert.Null(failure);
        }

        [Fact]
        public void GermanChangesTheTextsOfTheDialogs()
        {
            ShowOptions(dialog =>
            {
                var languages = DialogDriver.Control<ComboBox>(dialog, "cmbLanguage");
                languages.SelectedItem = languages.Items.Cast<ITranslationLanguageItem>().Single(l => l.TranslationLanguage == TranslationLanguage.German);
            });

            using (var password = new PasswordDialog())
            {
                Assert.Equal("Kennwort speichern", password._cbRememberPassword.Text);
            }

            Program._settings.DefaultLanguage = TranslationLanguage.English;
        }

        [Theory]
        [InlineData("7", 7, 7)]
        [InlineData("24", 24, 24)]
        [InlineData("25", -1, 25)]
        [InlineData("0", 0, -1)]
        [InlineData("", -1, -1)]
        public void HoursAndMinutesAreReadWithinTheirRange(string text, int hour, int minutes)
        {
            using (var form = new Form())
            {
                var errors = new ErrorProvider { ContainerControl = form };
                Assert.Equal(hour, UIHelper.ParseHour(text, errors));
                Assert.Equal(minutes, UIHelper.ParseMinutes(text, errors));
            }
        }
    }
}
