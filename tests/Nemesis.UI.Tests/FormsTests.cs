/*
 * Tests UIManager and the dockable and modal form classes against a recording TestProvider. The
 * checks cover message defaults, routing of tool forms and of the obsolete page calls, and
 * forwarding of form properties, events and calls to the implementation the provider creates. They
 * also cover default dock flags, behaviour with no provider installed, and the modal form's layout
 * and title painting. TestProvider.Install sets the provider, whose Dockables and Modals lists are
 * indexed in the order forms are created.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Nemesis.UI;
using Nemesis.UI.Forms;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class FormsTests
    {
        [Fact]
        public void UIManager_FillsMessageDefaultsAndRoutesToolFormsAndPages()
        {
            TestProvider provider = TestProvider.Install();

            UIManager.ShowMessage("a");
            UIManager.ShowMessage("b", "c", MessageBoxButtons.YesNo);
            UIManager.ShowMessage("d", "e", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
            // Omitted arguments become an empty caption, the OK button, no icon and the first
            // default button.
            Assert.Equal(new object[] { "a", "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1 }, provider.Messages[0]);
            Assert.Equal(new object[] { "b", "c", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1 }, provider.Messages[1]);
            Assert.Equal(new object[] { "d", "e", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2 }, provider.Messages[2]);

            UIManager.ShowToolForm(typeof(ToolForm));
#pragma warning disable 618
            Label loose = new Label { Name = "loose" };
            UIManager.StartNewPage(loose, "Страница");
            UIManager.ClosePage(loose);

            DocumentForm document = new DocumentForm();
            Label inDocument = new Label { Name = "inDocument" };
            document.Controls.Add(inDocument);
            // ClosePage on a control inside a DocumentForm closes that form through its
            // implementation, recorded as "Close" on the document's implementation. The loose
            // label's ClosePage reaches the provider instead.
            UIManager.ClosePage(inDocument);
#pragma warning restore 618

            Assert.Equal(new[] { "ShowToolForm ToolForm", "StartNewPage Страница", "ClosePage loose" }, provider.Calls);
            Assert.Equal(new[] { "Close" }, provider.Dockables[0].Calls);
        }

        [Fact]
        public void DockableForm_ForwardsToTheProvidersImplementation()
        {
            TestProvider provider = TestProvider.Install();
            DocumentForm form = new DocumentForm();
            TestDockable impl = provider.Dockables[0];
            Assert.Same(impl, form.Implementation);
            // A new DocumentForm passes its type name as the initial title and disallows top
            // docking.
            Assert.Equal("DocumentForm", impl.TitleText);
            Assert.False(impl.AllowDockTop);

            Guid guid = Guid.NewGuid();
            form.TitleText = "Заголовок";
            form.ToolTipText = "Подсказка";
            form.Guid = guid;
            form.AllowClose = false;
            Assert.Equal(new object[] { "Заголовок", "Подсказка", guid, false }, new object[] { impl.TitleText, impl.ToolTipText, impl.Guid, impl.AllowClose });

            int closed = 0, moved = 0;
            bool cancel = true;
            form.Closing += (s, e) => e.Cancel = cancel;
            form.Closed += (s, e) => closed++;
            form.DockSituationChanged += (s, e) => moved++;

            form.Open();
            form.Activate();
            Assert.True(form.IsOpen);
            // With cancel set, Close returns false and the form stays open; the second Close
            // succeeds.
            Assert.False(form.Close());
            Assert.True(form.IsOpen);
            cancel = false;
            Assert.True(form.Close());
            // Both Close calls reach the implementation, and Closed and DockSituationChanged each
            // fire only once across open, vetoed close and successful close.
            Assert.Equal(new[] { "Open", "Activate", "Close", "Close" }, impl.Calls);
            Assert.Equal(1, closed);
            Assert.Equal(1, moved);
        }

        [Fact]
        public void DockableForm_HandsEveryFlagToANewImplementation()
        {
            TestProvider provider = TestProvider.Install();
            new DocumentForm();
            new ToolForm();
            TestDockable document = provider.Dockables[0], tool = provider.Dockables[1];

            // Document forms dock only in the centre and may close and collapse; tool forms dock
            // on the four edges but not the centre; neither shows options.
            Assert.True(document.AllowDockCenter && document.AllowClose && document.AllowCollapse);
            Assert.False(document.AllowDockTop || document.AllowDockBottom || document.AllowDockLeft || document.AllowDockRight || document.AllowFloat);
            Assert.True(tool.AllowDockTop && tool.AllowDockBottom && tool.AllowDockLeft && tool.AllowDockRight);
            Assert.False(tool.AllowDockCenter);
            Assert.False(document.ShowOptions || tool.ShowOptions);
        }

        [Fact]
        public void DockableForm_WithoutProvider_KeepsValuesLocallyAndCannotOpen()
        {
            // With no provider, property values stay on the form itself and the defaults still
            // apply, but Open throws InvalidOperationException.
            UIManager.UIProvider = null;
            ToolForm form = new ToolForm();
            form.TitleText = "Инструменты";

            Assert.Equal("Инструменты", form.TitleText);
            Assert.False(form.AllowDockCenter);
            Assert.True(form.AllowDockLeft);
            Assert.Throws<InvalidOperationException>(() => form.Open());
        }

        [Fact]
        public void ModalForm_ShowsOverItsDocumentAndClosesUnlessCancelled()
        {
            TestProvider provider = TestProvider.Install();
            DocumentForm document = new DocumentForm();
            ModalForm modal = new ModalForm();
            TestModal impl = provider.Modals[0];

            modal.Show(document);
            Assert.Same(document, impl.Parent);
            // Show sets the document as parent on both the implementation and the modal form; a
            // successful Close clears the modal form's Parent.
            Assert.Same(document, modal.Parent);

            bool cancel = true;
            int closed = 0;
            modal.Closing += (s, e) => e.Cancel = cancel;
            modal.Closed += (s, e) => closed++;
            Assert.False(modal.Close());
            cancel = false;
            Assert.True(modal.Close());
            Assert.Equal(1, closed);
            Assert.Null(modal.Parent);
        }

        [Fact]
        public void ModalForm_LeavesBorderAndCaptionOutOfDisplayAreaAndPaintsTitle()
        {
            UIManager.UIProvider = null;
            ModalForm modal = new ModalForm { Size = new Size(337, 99) };
            // A 337×99 form leaves a 1-pixel border on the left, right and bottom and 16 pixels at
            // the top: 337 − 2 = 335 wide and 99 − 16 − 1 = 82 high, starting at (1, 16).
            Assert.Equal(new Rectangle(1, 16, 335, 82), modal.DisplayRectangle);

            Func<int> titlePixels = () =>
            {
                using (Bitmap bitmap = new Bitmap(337, 99))
                {
                    modal.DrawToBitmap(bitmap, new Rectangle(0, 0, 337, 99));
                    // Pixel (330, 8) lies in the caption band and must always have the caption
                    // colour, with or without a title.
                    Assert.Equal(SystemColors.ActiveCaption.ToArgb(), bitmap.GetPixel(330, 8).ToArgb());
                    int count = 0;
                    // Counts pixels in x 1–199 and y 1–14 that differ from the caption colour: 0
                    // with no title, more than 20 once a title is drawn.
                    for (int x = 1; x < 200; x++)
                        for (int y = 1; y < 15; y++)
                            if (bitmap.GetPixel(x, y).ToArgb() != SystemColors.ActiveCaption.ToArgb())
                                count++;
                    return count;
                }
            };
            Assert.Equal(0, titlePixels());
            modal.TitleText = "Фоновая операция";
            Assert.True(titlePixels() > 20);
        }
    }
}
