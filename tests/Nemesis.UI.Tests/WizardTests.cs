/*
 * Tests the Wizard control by hosting it on a shown form with three pages and driving it through
 * its buttons, its CurrentPage property and its navigation methods. The tests find child buttons,
 * labels and panels by name and check page visibility, header contents and the order of the events
 * raised. Handlers can cancel a move or redirect it to another page. Deferred activation and page
 * removal are also covered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nemesis.UI.Controls;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// The fixed client size gives the header a known width for the gradient pixel checks.
        /// </summary>
        private readonly Form form = new Form { ClientSize = new Size(560, 380) };
        private readonly Wizard wizard = new Wizard();
        private readonly WizardPage a = new WizardPage { Name = "a", Title = "Первая", Description = "Начало" };
        private readonly WizardPage b = new WizardPage { Name = "b", Title = "Вторая" };
        private readonly WizardPage c = new WizardPage { Name = "c", Title = "Третья" };

        public WizardTests()
        {
            form.Controls.Add(wizard);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private T Part<T>(string name) where T : Control
        {
            // Find searches all nested children, and Single fails the test unless exactly one
            // control has that name.
            return (T)wizard.Controls.Find(name, true).Single();
        }

        private void Click(string button)
        {
            // PerformClick only clicks a button that can be selected, so a button must be visible
            // and enabled before it is clicked.
            Part<Button>(button).PerformClick();
        }

        [Fact]
        public void Wizard_MovesThroughPagesAndRaisesItsEvents()
        {
            wizard.Pages.Add(a);
            // A page added straight to Controls is expected to join Pages in order, between a and
            // c.
            wizard.Controls.Add(b);
            wizard.Pages.Add(c);
            List<string> events = new List<string>();
            wizard.PageShown += (p, e) => events.Add("shown " + p.Name);
            wizard.Next += (p, e) => events.Add("next " + p.Name);
            wizard.Back += (p, e) => events.Add("back " + p.Name);
            wizard.Finish += (p, e) => events.Add("finish " + p.Name);
            wizard.Reset += (p, e) => events.Add("reset " + p.Name);
            wizard.Cancel += (s, e) => events.Add("cancel");
            wizard.Close += (s, e) => events.Add("close");
            int activated = 0;
            b.Activated += (s, e) => activated++;

            Assert.Same(a, wizard.CurrentPage);
            Assert.Equal(new[] { a, b, c }, wizard.Pages);
            Assert.Equal("Первая", Part<Label>("lblTitle").Text);
            Assert.Equal("Начало", Part<Label>("lblDescription").Text);
            Assert.False(Part<Button>("btnBack").Enabled);

            Click("btnNext");
            Assert.Same(b, wizard.CurrentPage);
            Assert.True(b.Visible && !a.Visible);
            Assert.Equal("Вторая", Part<Label>("lblTitle").Text);
            Assert.True(Part<Button>("btnBack").Enabled);
            Click("btnBack");
            // The Finish and Reset buttons are made visible first, otherwise PerformClick would do
            // nothing.
            wizard.FinishButtonVisible = true;
            wizard.ResetButtonVisible = true;
            wizard.CurrentPage = b;
            Click("btnFinish");
            Click("btnReset");
            Click("btnCancel");
            wizard.CurrentPage = b;
            // Each move raises the handler for the page being left before "shown" for the new
            // page: Finish on b moves to c, Reset on c shows no page, and a direct CurrentPage
            // assignment raises only "shown".
            Assert.Equal(new[] { "next a", "shown b", "back b", "shown a", "shown b", "finish b", "shown c", "reset c", "cancel", "shown b" }, events);
            // b became current three times: after Next, after the first assignment and after the
            // last one.
            Assert.Equal(3, activated);

            b.Title = "Изменена";
            Assert.Equal("Изменена", Part<Label>("lblTitle").Text);
            // Retitling the current page refreshes the header without raising Activated again.
            Assert.Equal(3, activated);

            c.FinishPage = true;
            wizard.CurrentPage = c;
            Assert.True(Part<Button>("btnClose").Visible);
            // A FinishPage shows only the Close button.
            Assert.False(Part<Button>("btnNext").Visible || Part<Button>("btnBack").Visible || Part<Button>("btnCancel").Visible || Part<Button>("btnFinish").Visible);
            wizard.CloseWizard();
            Assert.Equal("close", events.Last());

            wizard.CurrentPage = b;
            wizard.NextButtonEnabled = false;
            wizard.CancelButtonVisible = false;
            Assert.False(Part<Button>("btnNext").Enabled);
            Assert.False(Part<Button>("btnCancel").Visible);
        }

        [Fact]
        public void Wizard_HandlersCancelOrRedirectAMove()
        {
            wizard.Pages.Add(a);
            wizard.Pages.Add(b);
            wizard.Pages.Add(c);
            bool cancel = true;
            // The handler can block the move with Cancel, and when it lets the move go ahead,
            // Redirect sends it to c and skips b.
            wizard.Next += (p, e) => { e.Cancel = cancel; e.Redirect = c; };

            wizard.GoToNextPage();
            Assert.Same(a, wizard.CurrentPage);
            cancel = false;
            wizard.GoToNextPage();
            Assert.Same(c, wizard.CurrentPage);
            wizard.Back += (p, e) => e.Redirect = a;
            wizard.GoToPrevPage();
            Assert.Same(a, wizard.CurrentPage);
            // A is the first page, so a move back from it is expected to stay on a, even with the
            // redirect handler still attached.
            wizard.GoToPrevPage();
            Assert.Same(a, wizard.CurrentPage);
        }

        [Fact]
        public void Wizard_WelcomePageHidesHeaderUntilAnOrdinaryPage()
        {
            Panel body = Part<Panel>("pnlBody");
            Rectangle bounds = body.Bounds;
            a.WelcomePage = true;
            wizard.Pages.Add(a);
            wizard.Pages.Add(b);
            Control header = Part<Label>("lblTitle").Parent;
            wizard.CurrentPage = b;
            // The test reaches a by moving from b, so the checks cover the switch into a welcome
            // page.
            wizard.CurrentPage = a;

            Assert.False(header.Visible);
            Assert.Equal(DockStyle.Fill, body.Dock);
            wizard.CurrentPage = b;
            Assert.True(header.Visible);
            // Leaving the welcome page brings back the header and restores the body's original
            // bounds.
            Assert.Equal(bounds, body.Bounds);
        }

        [Fact]
        public void Wizard_HeaderShowsThePagesImageOverAGradient()
        {
            Bitmap red = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(red))
                g.Clear(Color.Red);
            ImageList images = new ImageList();
            images.Images.Add(new Bitmap(4, 4));
            images.Images.Add(red);
            a.HeaderImage = red;
            b.ImageList = images;
            b.ImageIndex = 1;
            wizard.Pages.Add(a);
            wizard.Pages.Add(b);
            wizard.Pages.Add(c);
            PictureBox picture = Part<PictureBox>("imgHeader");

            Assert.Same(red, picture.Image);
            wizard.CurrentPage = b;
            // An image taken from the ImageList is a different object from red but keeps its
            // colour, and a page with neither image source clears the picture.
            Assert.NotSame(red, picture.Image);
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)picture.Image).GetPixel(0, 0).ToArgb());
            wizard.CurrentPage = c;
            Assert.Null(picture.Image);

            Control header = picture.Parent;
            using (Bitmap bitmap = new Bitmap(header.Width, header.Height))
            {
                header.DrawToBitmap(bitmap, new Rectangle(Point.Empty, header.Size));
                // The pixels are sampled one row above the header's bottom edge. They are expected
                // to run from ControlLightLight at the left to about ScrollBar at the right, each
                // channel within 8, with the middle different from the right edge.
                int bottom = header.Height - 2;
                Assert.Equal(SystemColors.ControlLightLight.ToArgb(), bitmap.GetPixel(0, bottom).ToArgb());
                Color right = bitmap.GetPixel(header.Width - 1, bottom);
                Assert.True(Math.Abs(right.R - SystemColors.ScrollBar.R) < 8 && Math.Abs(right.B - SystemColors.ScrollBar.B) < 8, right.ToString());
                Assert.NotEqual(bitmap.GetPixel(header.Width / 2, bottom), bitmap.GetPixel(header.Width - 1, bottom));
            }
        }

        [Fact]
        public void Wizard_RemovingAPageKeepsTheOthers()
        {
            wizard.Pages.Add(a);
            wizard.Pages.Add(b);
            wizard.Pages.Add(c);
            wizard.CurrentPage = b;

            wizard.Pages.Remove(b);
            Assert.Equal(new[] { a, c }, wizard.Pages);
            Assert.Null(b.Parent);
            // Removing the current page moves the wizard to a, unparents b and keeps a and c in
            // their order.
            Assert.Same(a, wizard.CurrentPage);
            Assert.True(a.Visible);

            // Taking c out of the page container directly also removes it from Pages.
            a.Parent.Controls.Remove(c);
            Assert.Equal(new[] { a }, wizard.Pages);

            wizard.Pages.Clear();
            Assert.Null(a.Parent);
            Assert.Null(wizard.CurrentPage);
        }

        [Fact]
        public void WizardPage_RaisesADeferredActivatedOnce()
        {
            wizard.Pages.Add(a);
            wizard.Pages.Add(b);
            int activated = 0;
            b.Activated += (s, e) => activated++;

            // While b's layout is suspended, its Activated waits until ResumeLayout, fires once,
            // and does not fire again on later suspend and resume cycles.
            b.SuspendLayout();
            wizard.CurrentPage = b;
            Assert.Equal(0, activated);
            b.ResumeLayout();
            Assert.Equal(1, activated);
            b.SuspendLayout();
            b.ResumeLayout();
            Assert.Equal(1, activated);
        }
    }
}
