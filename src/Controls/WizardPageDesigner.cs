/*
 * Designer for WizardPage. It locks pages in place so they cannot be moved or resized, and removes
 * layout properties from the property grid. It paints each page's 1-based position in its wizard
 * as a large centred number, and adds a dashed border when the page has none. It also refuses to
 * let a page be parented to any other designer.
 */
namespace Nemesis.UI.Controls
{
	using System;
	using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class WizardPageDesigner : ScrollableControlDesigner
    {
        #region Fields

        /// <summary>
        /// The brushes and the 200-point font are static, so every designer instance shares them.
        /// </summary>
        static SolidBrush brushBack = new SolidBrush(Color.Navy);
        static SolidBrush brushText = new SolidBrush(Color.FromArgb(220, 220, 220));
        static Font font = new Font(FontFamily.GenericSansSerif, 200);
        static RectangleF srect = new RectangleF(5, 5, 32, 16);
        
        #endregion

        public override SelectionRules SelectionRules 
        {
            get 
            {
                // Keeping only Visible and adding Locked removes the move and resize handles, so
                // the wizard alone positions its pages.
                return (base.SelectionRules & SelectionRules.Visible) | SelectionRules.Locked;
            }
        }

        public WizardPageDesigner() 
        {
        }

        protected override void PreFilterProperties(IDictionary properties) 
        {
            base.PreFilterProperties(properties);
            // These properties are dropped from the property grid so a page's layout and
            // visibility cannot be edited there.
            properties.Remove("Dock");
            properties.Remove("Anchor");
            properties.Remove("DockPadding");
            properties.Remove("Location");
            properties.Remove("Size");
            properties.Remove("TabIndex");
            properties.Remove("TabStop");
            properties.Remove("Visible");
        }

        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            // If Control is not a WizardPage, Component is tried; nothing is drawn unless both a
            // page and its wizard are found.
            WizardPage page = this.Control as WizardPage;
            if (page == null)
                page = this.Component as WizardPage;

            Wizard wizard = page != null ? page.ParentWizard : null;
            if (page != null && wizard != null)
            {
                // The index is zero-based, so the first page shows "1".
                string num = (wizard.Pages.IndexOf(page) + 1).ToString();
                StringFormat sformat = new StringFormat();
                sformat.Alignment = StringAlignment.Center;
                sformat.LineAlignment = StringAlignment.Center;
                g.DrawString(num, font, brushText, page.ClientRectangle, sformat);
                sformat.Dispose();
                // Draw a border if needed
                if (page.BorderStyle == BorderStyle.None) 
                {
                    Rectangle rect = page.ClientRectangle;
                    Color backColor = page.BackColor;
                    Color borderColor;
                    // A dark background gets a lighter border and a light one a darker border, so
                    // the outline stays visible.
                    if (backColor.GetBrightness() < 0.5) 
                    {
                        borderColor = ControlPaint.Light(page.BackColor);
                    }
                    else 
                    {
                        borderColor = ControlPaint.Dark(page.BackColor);
                    }

                    Pen pen = new Pen(borderColor);
                    pen.DashStyle = DashStyle.Dash;
                    // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps
                    // the right and bottom edges inside the client area.
                    rect.Width -= 1;
                    rect.Height -= 1;
                    g.DrawRectangle(pen, rect);
                    pen.Dispose();
                }
            }

            base.OnPaintAdornments(pe);
        }


        /// <summary>
        /// Returning false rejects every parent designer, so a page cannot be dropped into another
        /// container.
        /// </summary>
        public override bool CanBeParentedTo(System.ComponentModel.Design.IDesigner parentDesigner) 
        {
            return false;
        }
    }
}
