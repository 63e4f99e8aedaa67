/*
 * Supplies the application side of the library by hosting forms in one TabControl. Document and
 * tool forms each get their own tab page through TabImplementation. A modal form becomes a child
 * control centred over its document form through OverlayImplementation, which disables that form's
 * other controls until it closes. Both implementations ask MayClose first, so a Closing handler
 * can veto the close, and they raise Closed only after the form has been removed. Message boxes
 * use the window holding the tabs as their owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Nemesis.UI.Forms;

namespace Nemesis.UI.Example
{
	/// <summary>
	/// Часть приложения для библиотеки: открывает формы во вкладках главного окна.
	/// </summary>
	public class ExampleUIProvider : IUIProvider
	{
		private readonly TabControl tabs;

		public ExampleUIProvider(TabControl tabs)
		{
			this.tabs = tabs;
			// Tab tooltips must be switched on here, or the ToolTipText that
			// TabImplementation.Open copies to each page is never displayed.
			tabs.ShowToolTips = true;
		}

		[Obsolete]
		public void StartNewPage(Control page, string title)
		{
			TabPage tab = new TabPage(title);
			page.Dock = DockStyle.Fill;
			tab.Controls.Add(page);
			tabs.TabPages.Add(tab);
			tabs.SelectedTab = tab;
		}

		[Obsolete]
		public void ClosePage(Control page)
		{
			// Only a page whose direct parent is a TabPage is removed; any other control is left
			// untouched.
			TabPage tab = page.Parent as TabPage;
			if (tab != null)
			{
				tabs.TabPages.Remove(tab);
				// The page is taken out before Dispose, because disposing a TabPage also disposes
				// the controls it still contains.
				tab.Controls.Remove(page);
				tab.Dispose();
			}
		}

		/// <summary>
		/// The type must derive from ToolForm and have a public parameterless constructor, or the
		/// creation or the cast throws.
		/// </summary>
		public void ShowToolForm(Type toolFormType)
		{
			((ToolForm)Activator.CreateInstance(toolFormType)).Open();
		}

		public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			// FindForm returns the main window holding the tabs; if the tabs are not on a form
			// yet, it is null and the box has no owner.
			return MessageBox.Show(tabs.FindForm(), message, caption, buttons, icon, defaultButton);
		}

		public IDocumentFormImplementation CreateDocumentFormImplementation(DocumentForm form)
		{
			// One class serves both document and tool forms, since each only needs a tab page of
			// its own.
			return new TabImplementation(tabs, form);
		}

		public IToolFormImplementation CreateToolFormImplementation(ToolForm form)
		{
			return new TabImplementation(tabs, form);
		}

		public IModalFormImplementation CreateModalFormImplementation(ModalForm form)
		{
			return new OverlayImplementation(form);
		}

		/// <summary>
		/// Вызывает событие Closing и возвращает false, если обработчик отменил закрытие.
		/// </summary>
		private static bool MayClose(object sender, CancelEventHandler closing)
		{
			// A new CancelEventArgs starts with Cancel false, so closing is allowed when no
			// handler is attached.
			CancelEventArgs e = new CancelEventArgs();
			if (closing != null)
				closing(sender, e);
			return !e.Cancel;
		}

		/// <summary>
		/// Реализация формы документа и инструментальной формы: форма открывается в своей вкладке.
		/// </summary>
		private class TabImplementation : IDocumentFormImplementation, IToolFormImplementation
		{
			private readonly TabControl tabs;
			private readonly DockableForm form;
			/// <summary>
			/// Null while the form is closed; IsOpen and IsDocked are both derived from it.
			/// </summary>
			private TabPage tab;

			public TabImplementation(TabControl tabs, DockableForm form)
			{
				this.tabs = tabs;
				this.form = form;
			}

			public Guid Guid { get; set; }
			public Image TitleImage { get; set; }
			public string TitleText { get; set; }
			public string ToolTipText { get; set; }
			public bool AllowClose { get; set; }
			public bool AllowCollapse { get; set; }
			public bool AllowDockTop { get; set; }
			public bool AllowDockBottom { get; set; }
			public bool AllowDockLeft { get; set; }
			public bool AllowDockRight { get; set; }
			public bool AllowDockCenter { get; set; }
			public bool AllowFloat { get; set; }
			public bool ShowOptions { get; set; }

			public bool IsOpen
			{
				get { return tab != null; }
			}

			public bool IsFloating
			{
				get { return false; }
			}

			public bool IsDocked
			{
				get { return tab != null; }
			}

			public bool IsCollapsed
			{
				get { return false; }
			}

			public void Activate()
			{
				tabs.SelectedTab = tab;
			}

			public void Open()
			{
				// Title and tooltip are read only here, so changing TitleText or ToolTipText later
				// does not update an open tab.
				tab = new TabPage(TitleText);
				tab.ToolTipText = ToolTipText;
				form.Dock = DockStyle.Fill;
				tab.Controls.Add(form);
				tabs.TabPages.Add(tab);
				tabs.SelectedTab = tab;
				OnDockSituationChanged();
			}

			public bool Close()
			{
				// A vetoed close returns false and leaves the tab and the form as they were.
				if (!MayClose(this, Closing))
					return false;

				tabs.TabPages.Remove(tab);
				// The form is detached before the tab is disposed, so disposing the tab does not
				// also dispose the form.
				tab.Controls.Remove(form);
				tab.Dispose();
				tab = null;

				// Closed fires after tab is cleared, so its handlers already see IsOpen as false;
				// DockSituationChanged follows.
				if (Closed != null)
					Closed(this, EventArgs.Empty);
				OnDockSituationChanged();
				return true;
			}

			private void OnDockSituationChanged()
			{
				if (DockSituationChanged != null)
					DockSituationChanged(this, EventArgs.Empty);
			}

			public event EventHandler Closed;
			public event CancelEventHandler Closing;
			public event EventHandler DockSituationChanged;
		}

		/// <summary>
		/// Реализация модальной формы: форма показывается по центру формы документа поверх её
		/// контролов, которые на это время отключаются.
		/// </summary>
		private class OverlayImplementation : IModalFormImplementation
		{
			private readonly ModalForm form;
			/// <summary>
			/// Holds only the controls this overlay disabled, so Close re-enables those and leaves
			/// controls that were already disabled alone.
			/// </summary>
			private readonly List<Control> disabled = new List<Control>();
			private DocumentForm parent;

			public OverlayImplementation(ModalForm form)
			{
				this.form = form;
			}

			public void Activate()
			{
				form.Focus();
			}

			public void Show(DocumentForm parent)
			{
				this.parent = parent;
				foreach (Control control in parent.Controls)
				{
					if (control.Enabled)
					{
						control.Enabled = false;
						disabled.Add(control);
					}
				}

				// Centres the form in the parent's client area: with a 400×300 client and a
				// 200×100 form, it lands at (100, 100). A form larger than the client gets
				// negative coordinates.
				form.Location = new Point((parent.ClientSize.Width - form.Width) / 2, (parent.ClientSize.Height - form.Height) / 2);
				parent.Controls.Add(form);
				// A newly added control goes to the back of the z-order, so it is brought in front
				// of the disabled controls.
				form.BringToFront();
			}

			public bool Close()
			{
				if (!MayClose(this, Closing))
					return false;

				parent.Controls.Remove(form);
				// Restores the controls disabled in Show; clearing the list lets a later Show
				// start from an empty record.
				foreach (Control control in disabled)
					control.Enabled = true;
				disabled.Clear();

				if (Closed != null)
					Closed(this, EventArgs.Empty);
				return true;
			}

			public event EventHandler Closed;
			public event CancelEventHandler Closing;
		}
	}
}
