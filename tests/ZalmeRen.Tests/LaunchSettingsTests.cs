/*
 * Launches the app on a fresh storage folder and checks the settings files it writes there. The
 * first test launches once and edits the stored __ApplicationSettings XML to set a custom accent
 * colour and add a profanity-filter entry. It then relaunches and checks that the colour and
 * filter take effect and that the run count rises by exactly one. The second test seeds
 * AppSettings.xml with a chosen version and a marker, then checks whether launch keeps or replaces
 * it. Setting is the lookup that both phases of the first test use to reach a stored value.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 1, what LaunchTests leaves: the run count, version info, app settings, accent colour and profanity filter.</summary>
    public class LaunchSettingsTests
    {
        [Fact]
        public void Launch_counts_the_run_takes_newer_settings_and_applies_accent_and_filter()
        {
            string storage = AppRun.NewStorage();
            // The first run creates the settings files that are read and rewritten below. The
            // using block ends it before the edits, so no run is open on the folder while they are
            // made.
            using (var app = new AppRun(storage))
                app.WaitForScreen("Area Man");
            Assert.Contains("<Version>1.0.2.0</Version>", File.ReadAllText(Path.Combine(storage, "AppSettings.xml")));

            string file = Path.Combine(storage, "__ApplicationSettings");
            XDocument settings = XDocument.Load(file);
            // The count is read before the second launch so the final assert can expect exactly
            // one more: a stored 1 must read back as 2.
            int runs = (int)Setting(settings, "AppRunCount");
            XElement accent = Setting(settings, "CustomAccentColor");
            // Child elements share the setting's namespace, so the name is built from
            // accent.Name.Namespace. A bare name would not match, Element would return null, and
            // setting Value would throw.
            accent.Element(accent.Name.Namespace + "ColorValue").Value = "#FF123456";
            accent.Element(accent.Name.Namespace + "IsResource").Value = "false";
            // The filter entry is appended as a new Setting with a bool type and a
            // serialization-namespace boolean value of false. With the filter off, the search for
            // "rude" below is expected to return two results.
            settings.Root.Add(new XElement("Setting", new XAttribute("Key", "UseProfanityFilter"), new XAttribute("Type", typeof(bool).AssemblyQualifiedName),
                new XElement(XName.Get("boolean", "http://schemas.microsoft.com/2003/10/Serialization/"), "false")));
            settings.Save(file);

            using (var app = new AppRun(storage))
            {
                Assert.Equal("#FF123456", app.Phone.Read(() => ((SolidColorBrush)Application.Current.Resources["CustomAccentBrush"]).Color.ToString()));
                app.Do("type _txtSearch rude");
                Until(() => app.Titles("_lstSearchResults").Length == 2);
                app.Do("select _lstSearchResults 0");
                app.WaitForScreen("TextBlock Mayor Says Damn On Air");
                app.Do("back");
                app.WaitForPrinted("message box: oh. yeah. | we've got an app update for you");
            }
            Assert.Equal(runs + 1, (int)Setting(XDocument.Load(file), "AppRunCount"));
        }

        [Theory]
        [InlineData("1.0.2.0", false)]
        [InlineData("9.0.0.0", true)]
        public void Stored_app_settings_give_way_only_to_an_equal_or_newer_version(string storedVersion, bool kept)
        {
            string storage = AppRun.NewStorage();
            Directory.CreateDirectory(storage);
            string file = Path.Combine(storage, "AppSettings.xml");
            File.WriteAllText(file, File.ReadAllText(Path.Combine(Net.Data, "appsettings.xml"))
                .Replace("1.0.2.0", storedVersion).Replace("00000000-0000-0000-0000-00000000ad0f", "stored"));
            using (var app = new AppRun(storage))
                app.WaitForScreen("Area Man");
            Assert.Equal(kept, File.ReadAllText(file).Contains("stored"));
        }

        private static XElement Setting(XDocument settings, string key)
        {
            // The first child element of each Setting holds the value. First throws when the key
            // is absent, so a missing setting fails the test instead of yielding null.
            return settings.Root.Elements("Setting").First(s => (string)s.Attribute("Key") == key).Elements().First();
        }
    }
}
