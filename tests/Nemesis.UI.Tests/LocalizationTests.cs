/*
 * Tests LocalizationManager. Loading from a file, a stream and an XmlDocument merges into one set
 * of languages, and switching the current language reapplies translations to open
 * LocalizableUserControl instances. Also covered are string lookup and {key} auto-translation,
 * logging of broken input, reaching nested items such as list and grid columns, toolstrip items
 * and wizard parts, and generating a template from controls. Reset clears the manager's static
 * state by reflection before and after each test, because that state would otherwise carry over
 * between tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Nemesis.UI.Controls;
using Nemesis.UI.Forms;
using Nemesis.UI.Tools;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class LocalizationTests : IDisposable
    {
        public class MyControl : LocalizableUserControl
        {
            /// <summary>
            /// The label's translation key is MyControl's full type name followed by ".lbl".
            /// </summary>
            public readonly Label Label = new Label { Name = "lbl", Text = "Hello" };

            public MyControl()
            {
                Controls.Add(Label);
            }
        }

        /// <summary>
        /// Host is a DocumentForm, so its TitleText and ToolTipText can be localized like control
        /// properties.
        /// </summary>
        public class Host : DocumentForm { }

        public LocalizationTests()
        {
            // Without a provider, DocumentForm instances such as Host can be built and keep their
            // values locally.
            UIManager.UIProvider = null;
            Reset();
        }

        public void Dispose()
        {
            Reset();
        }

        /// <summary>
        /// Forgets every loaded language, as at the start of a program.
        /// </summary>
        private static void Reset()
        {
            // Reads private members by name: the static field "localization", its Languages
            // collection and its CurrentLanguage field. Renaming any of them breaks these tests at
            // run time, not at compile time.
            object localization = typeof(LocalizationManager).GetField("localization", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            object languages = localization.GetType().GetField("Languages").GetValue(localization);
            languages.GetType().GetMethod("Clear").Invoke(languages, null);
            localization.GetType().GetField("CurrentLanguage").SetValue(localization, null);
        }

        private static Stream Xml(string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        private static string Generate(params Control[] controls)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                LocalizationManager.GenerateLocalization(stream, controls);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void LoadLocalization_FromFileStreamAndNode_AndSwitchingLanguageReappliesOpenControls()
        {
            string file = Path.GetTempFileName();
            // This file uses an XML namespace while the stream and document below do not, yet the
            // "Save" string from it is still found later.
            File.WriteAllText(file, "<localization xmlns='urn:nemesis'><language name='en'><string name='Save' value='Save it' /></language></localization>");
            LocalizationManager.LoadLocalization(file);
            File.Delete(file);
            string mine = typeof(MyControl).FullName;
            LocalizationManager.LoadLocalization(Xml("<localization><language name='en'><control name='" + mine + ".lbl'><property name='Text' value='Hi' /></control></language></localization>"));
            XmlDocument document = new XmlDocument();
            document.LoadXml("<localization><language name='ru'><string name='Save' value='Сохранить' /><control name='" + mine + ".lbl'><property name='Text' value='Привет' /></control></language></localization>");
            LocalizationManager.LoadLocalization(document);

            // "en" comes from two sources but appears once, so entries from both are merged into
            // one language.
            Assert.Equal(new[] { "en", "ru" }, LocalizationManager.LoadedLanguages.OrderBy(l => l));
            // A known code maps to its native name; an unknown code is returned unchanged.
            Assert.Equal("Русский", LocalizationManager.GetLanguageName("ru"));
            Assert.Equal("xx", LocalizationManager.GetLanguageName("xx"));

            Assert.Null(LocalizationManager.CurrentLanguage);
            int changed = 0;
            EventHandler onChange = (s, e) => changed++;
            LocalizationManager.LanguageChanged += onChange;
            using (Form form = new Form())
            {
                MyControl control = new MyControl();
                form.Controls.Add(control);
                form.Show();
                // Setting the language reapplies it to the shown control at once: the label
                // becomes "Hi", then "Привет", and LanguageChanged fires twice.
                LocalizationManager.CurrentLanguage = "en";
                Assert.Equal("Hi", control.Label.Text);
                Assert.Equal("Save it", LocalizationManager.GetLocalizedString("Save"));
                LocalizationManager.CurrentLanguage = "ru";
                Assert.Equal("Привет", control.Label.Text);
            }
            LocalizationManager.LanguageChanged -= onChange;

            Assert.Equal(2, changed);
            // Lookup ignores case, a missing key returns the key itself, and AutoTranslateString
            // translates only text wrapped in braces.
            Assert.Equal("Сохранить", LocalizationManager.GetLocalizedString("save"));
            Assert.Equal("Missing", LocalizationManager.GetLocalizedString("Missing"));
            Assert.Equal("Сохранить", LocalizationManager.AutoTranslateString("{Save}"));
            Assert.Equal("Save", LocalizationManager.AutoTranslateString("Save"));
        }

        [Fact]
        public void LoadLocalization_OfABrokenFileIsLoggedNotThrown()
        {
            string file = Path.GetTempFileName();
            // The file is cut off mid-element, and the stream below has a string without a name;
            // both must be logged rather than thrown.
            File.WriteAllText(file, "<localization><language name='en'>");
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                LocalizationManager.LoadLocalization(file);
                LocalizationManager.LoadLocalization(Xml("<localization><language><string name='a' /></language></localization>"));
            }
            finally
            {
                // The listener is removed in finally, so later trace output does not keep writing
                // into this test's log.
                Trace.Listeners.Remove(listener);
                File.Delete(file);
            }
            Assert.Contains("Error", log.ToString());
            // The log must name the failing file and carry the message about the missing "name"
            // attribute.
            Assert.Contains(file, log.ToString());
            Assert.Contains("Атрибут \"name\"", log.ToString());
        }

        [Fact]
        public void ApplyLocalization_ReachesEveryKindOfChild()
        {
            Host host = new Host { Name = "host" };
            ListView list = new ListView { Name = "list" };
            list.Columns.Add("Имя");
            list.Groups.Add(new ListViewGroup("g1", "Группа"));
            DataGridView grid = new DataGridView { Name = "grid" };
            grid.Columns.Add("col", "Колонка");
            ToolStrip tools = new ToolStrip { Name = "tools" };
            tools.Items.Add(new ToolStripButton("Кнопка") { Name = "item" });
            Wizard wizard = new Wizard { Name = "wizard" };
            WizardPage page = new WizardPage { Name = "page1" };
            wizard.Pages.Add(page);
            Label label = new Label { Name = "label" };
            host.Controls.AddRange(new Control[] { list, grid, tools, wizard, label });

            // Keys are the host's full type name followed by child names joined with dots. List
            // columns are addressed by index, groups by name, and grid columns and toolstrip items
            // by name.
            string path = typeof(Host).FullName;
            Func<string, string, string, string> entry = (name, property, value) =>
                "<control name='" + name + "'><property name='" + property + "' value='" + value + "' /></control>";
            LocalizationManager.LoadLocalization(Xml("<localization><language name='en'>"
                + entry(path, "TitleText", "Document") + entry(path, "ToolTipText", "Tip")
                + entry(path + ".list.Columns.0", "Text", "Name") + entry(path + ".list.Groups.g1", "Header", "Group")
                + entry(path + ".grid.col", "HeaderText", "Column") + entry(path + ".tools.item", "ToolTipText", "Press")
                + entry("Wizard.Buttons.btnNext", "Text", "Next") + entry("Wizard.Buttons.btnBack", "Text", "Back")
                + entry(path + ".wizard.btnBack", "Text", "Previous") + entry(path + ".wizard.page1", "Title", "First")
                + entry(path + ".label", "AccessibleDescription", "Described")
                + "</language></localization>"));
            LocalizationManager.CurrentLanguage = "en";
            // Host is never shown, so localization is applied explicitly.
            LocalizationManager.ApplyLocalization(host);

            Assert.Equal("Document", host.TitleText);
            Assert.Equal("Tip", host.ToolTipText);
            Assert.Equal("Name", list.Columns[0].Text);
            Assert.Equal("Group", list.Groups[0].Header);
            Assert.Equal("Column", grid.Columns[0].HeaderText);
            Assert.Equal("Press", tools.Items[0].ToolTipText);
            Assert.Equal("Next", wizard.Controls.Find("btnNext", true).Single().Text);
            Assert.Equal("Previous", wizard.Controls.Find("btnBack", true).Single().Text);
            Assert.Equal("First", page.Title);
            Assert.Equal("Described", label.AccessibleDescription);
        }

        [Fact]
        public void GenerateLocalization_WritesATemplateAndKeepsLoadedTranslations()
        {
            Func<UserControl> host = () =>
            {
                // The factory builds a new control tree for each generation.
                UserControl control = new UserControl();
                control.Controls.Add(new Label { Name = "caption", Text = "Caption" });
                control.Controls.Add(new MyControl { Name = "mine" });
                return control;
            };
            string path = typeof(UserControl).FullName, mine = typeof(MyControl).FullName;

            XmlDocument template = new XmlDocument();
            template.LoadXml(Generate(host()));
            // With no language loaded, the template has one language named "undefined" that holds
            // the controls' current texts.
            Assert.Equal("undefined", template.SelectSingleNode("/localization/language/@name").Value);
            Assert.Single(template.SelectNodes("/localization/language"));
            Assert.Equal("Caption", template.SelectSingleNode("//control[@name='" + path + ".caption']/property[@name='Text']/@value").Value);
            // The nested MyControl is keyed by its own type name ("…MyControl.lbl"), not by its
            // path under the host.
            Assert.Equal("Hello", template.SelectSingleNode("//control[@name='" + mine + ".lbl']/property[@name='Text']/@value").Value);

            LocalizationManager.LoadLocalization(Xml("<localization><language name='ru'><control name='" + mine + ".lbl'><property name='Text' value='Привет' /></control></language></localization>"));
            XmlDocument translated = new XmlDocument();
            translated.LoadXml(Generate(host()));
            // After "ru" is loaded, the output is named after it and uses the loaded translation
            // where one exists, keeping the current text for the caption.
            Assert.Equal("ru", translated.SelectSingleNode("/localization/language/@name").Value);
            Assert.Equal("Привет", translated.SelectSingleNode("//control[@name='" + mine + ".lbl']/property/@value").Value);
            Assert.Equal("Caption", translated.SelectSingleNode("//control[@name='" + path + ".caption']/property/@value").Value);
        }
    }
}
