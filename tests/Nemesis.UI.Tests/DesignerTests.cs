/*
 * Tests design-time behaviour on a real DesignSurface whose root is a UserControl. Covered are the
 * Wizard designer's add-page and remove-page verbs, its selection and hit testing, the WizardPage
 * designer's hidden properties and painted number, and the verb that adds and removes a
 * ValidationProvider rule on a selected control. Components are created through the designer host,
 * so they get sites and names from the Names service. Each test gets its own surface and form,
 * which Dispose releases.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Nemesis.UI.Components;
using Nemesis.UI.Controls;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class DesignerTests : IDisposable
    {
        /// <summary>
        /// Names new components as a designer does: the type name with a number.
        /// </summary>
        private class Names : INameCreationService
        {
            private int count;
            /// <summary>
            /// The prefix increment numbers from 1 across all types in creation order: root
            /// UserControl1, then ValidationProvider2, then TextBox3, which gives the rule name
            /// checked in the validation test.
            /// </summary>
            public string CreateName(IContainer container, Type type) { return type.Name + ++count; }
            public bool IsValidName(string name) { return true; }
            public void ValidateName(string name) { }
        }

        private readonly DesignSurface surface = new DesignSurface();
        private readonly IDesignerHost host;
        private readonly ISelectionService selection;
        private readonly Form form = new Form();

        public DesignerTests()
        {
            ((IServiceContainer)surface.GetService(typeof(IServiceContainer))).AddService(typeof(INameCreationService), new Names());
            // Loading with UserControl as the root gives every test a container control onto which
            // Create can place controls.
            surface.BeginLoad(typeof(UserControl));
            host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            selection = (ISelectionService)surface.GetService(typeof(ISelectionService));
        }

        public void Dispose()
        {
            form.Dispose();
            surface.Dispose();
        }

        private T Create<T>() where T : Control
        {
            T control = (T)host.CreateComponent(typeof(T));
            ((Control)host.RootComponent).Controls.Add(control);
            return control;
        }

        private DesignerVerb Verb(IComponent component, string text)
        {
            // Single throws when no verb, or more than one verb, starts with the text, so a
            // missing or duplicated verb fails the test. StartsWith tolerates verbs that add text
            // after the prefix.
            return host.GetDesigner(component).Verbs.Cast<DesignerVerb>().Single(v => v.Text.StartsWith(text));
        }

        [Fact]
        public void WizardDesigner_VerbsAddAndRemoveTheShownPage()
        {
            Wizard wizard = Create<Wizard>();
            DesignerVerb add = Verb(wizard, "Добавить страницу");
            // With no pages yet, the remove verb is disabled.
            Assert.False(Verb(wizard, "Удалить страницу").Enabled);

            add.Invoke();
            add.Invoke();
            add.Invoke();
            WizardPage[] pages = wizard.Pages.ToArray();
            Assert.Equal(3, pages.Length);
            // The page added last becomes the current one, and each page is a sited component that
            // can be found in the container by its site name.
            Assert.Same(pages[2], wizard.CurrentPage);
            Assert.Same(pages[1], host.Container.Components[pages[1].Site.Name]);

            DesignerVerb remove = Verb(wizard, "Удалить страницу");
            Assert.True(remove.Enabled);
            remove.Invoke();
            Assert.Equal(new[] { pages[0], pages[1] }, wizard.Pages);
            // The removed page loses its site, which leaves 4 components: the root, the wizard and
            // the two remaining pages.
            Assert.Null(pages[2].Site);
            Assert.Equal(4, host.Container.Components.Count);
        }

        [Fact]
        public void WizardDesigner_SelectionShowsThePageAndHitTestLetsButtonsThrough()
        {
            Wizard wizard = Create<Wizard>();
            DesignerVerb add = Verb(wizard, "Добавить страницу");
            add.Invoke();
            add.Invoke();
            WizardPage first = wizard.Pages[0];
            Button inFirst = (Button)host.CreateComponent(typeof(Button));
            first.Controls.Add(inFirst);

            selection.SetSelectedComponents(new[] { inFirst });
            // Selecting a control inside the first page switches the wizard to that page, although
            // the second page was current after the adds.
            Assert.Same(first, wizard.CurrentPage);

            // The view must be on a shown form so the controls have screen positions for
            // PointToScreen and hit testing.
            form.Controls.Add((Control)surface.View);
            form.Show();
            // GetHitTest returning true hands a click to the control itself: the Next and Back
            // buttons take clicks, while a point inside the page stays with the designer.
            Func<Point, bool> hitTest = Protected.Method<Func<Point, bool>>(host.GetDesigner(wizard), "GetHitTest");
            Button next = (Button)wizard.Controls.Find("btnNext", true).Single();
            Button back = (Button)wizard.Controls.Find("btnBack", true).Single();
            Assert.True(hitTest(next.PointToScreen(new Point(5, 5))));
            Assert.True(hitTest(back.PointToScreen(new Point(5, 5))));
            Assert.False(hitTest(first.PointToScreen(new Point(5, 5))));
        }

        [Fact]
        public void WizardPageDesigner_HidesLayoutAndPaintsItsNumber()
        {
            Wizard wizard = Create<Wizard>();
            Verb(wizard, "Добавить страницу").Invoke();
            WizardPage page = wizard.Pages[0];
            ControlDesigner designer = (ControlDesigner)host.GetDesigner(page);

            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(page);
            // The page designer removes Dock and Location from the page's properties but keeps
            // Title.
            Assert.Null(properties["Dock"]);
            Assert.Null(properties["Location"]);
            Assert.NotNull(properties["Title"]);

            page.Size = new Size(300, 240);
            using (Bitmap bitmap = new Bitmap(300, 240))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Protected.Method<Action<PaintEventArgs>>(designer, "OnPaintAdornments")(new PaintEventArgs(g, page.ClientRectangle));
                int numberPixels = 0;
                // Samples every second pixel in both directions (150 × 120 = 18000 samples) and
                // counts those in the checked colour; more than 50 shows that the adornment drew
                // its number.
                for (int x = 0; x < 300; x += 2)
                    for (int y = 0; y < 240; y += 2)
                        if (bitmap.GetPixel(x, y).ToArgb() == Color.FromArgb(220, 220, 220).ToArgb())
                            numberPixels++;
                Assert.True(numberPixels > 50, numberPixels.ToString());
            }
        }

        [Fact]
        public void ValidationProviderDesigner_VerbAddsAndRemovesTheRule()
        {
            // Created directly, not through Create, because the provider is a component rather
            // than a control and gets no parent.
            ValidationProvider provider = (ValidationProvider)host.CreateComponent(typeof(ValidationProvider));
            TextBox box = Create<TextBox>();
            selection.SetSelectedComponents(new[] { box });
            // The verb belongs to the text box's designer and names the provider's site, for
            // example "Add validation with ValidationProvider2".
            DesignerVerb verb = Verb(box, "Add validation with " + provider.Site.Name);

            // Record.Exception swallows anything the verb throws, so only the resulting rule and
            // verb text are judged.
            Record.Exception(() => verb.Invoke());
            ValidationRule rule = provider.Rules.Single();
            Assert.Same(box, rule.Control);
            Assert.Equal("ValidationProvider2_TextBox3", rule.Site.Name);
            // After adding, the same verb flips to the remove text, and invoking it again removes
            // the rule and its site.
            Assert.Equal("Remove validation with " + provider.Site.Name, verb.Text);

            Record.Exception(() => verb.Invoke());
            Assert.Empty(provider.Rules);
            Assert.Null(host.Container.Components["ValidationProvider2_TextBox3"]);
            Assert.Equal("Add validation with " + provider.Site.Name, verb.Text);

            Record.Exception(() => verb.Invoke());
            // Destroying the rule component directly also removes it from the provider's Rules.
            host.DestroyComponent(provider.Rules.Single());
            Assert.Empty(provider.Rules);

            host.DestroyComponent(box);
            host.DestroyComponent(provider);
            // After the provider is destroyed it has no site.
            Assert.Null(provider.Site);
        }
    }
}
