/*
 * Design-time support for the Wizard control. It offers add and remove page verbs and keeps the
 * wizard's current page in step with the designer selection. Clicks reach the control only when
 * Wizard.DesignerHitTest allows them. Pages are created through the designer host so they become
 * sited components, and they are reported as the wizard's associated components.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

namespace Nemesis.UI.Controls
{
	internal class WizardDesigner : ParentControlDesigner
	{
		private DesignerVerbCollection verbs;
		private DesignerVerb removeVerb;

		/// <summary>
		/// The verb collection is built once; only the remove verb's Enabled state is recomputed on
		/// each read, turning off when the wizard has no pages.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				Wizard wizard = (Wizard)Control;
				if (verbs == null) {
					verbs = new DesignerVerbCollection();
					verbs.Add(new DesignerVerb("Добавить страницу", new EventHandler(OnAddPageClick)));
					removeVerb = new DesignerVerb("Удалить страницу", new EventHandler(OnRemovePageClick));
					verbs.Add(removeVerb);
				}
				if (verbs != null) {
					removeVerb.Enabled = wizard.Pages.Count > 0;
				}
				return verbs;
			}
		}

		public override ICollection AssociatedComponents
		{
			get
			{
				return ((Wizard)Control).Pages;
			}
		}

		public WizardDesigner()
		{

		}

		/// <summary>
		/// Walks up the parent chain from a selected control to the nearest enclosing WizardPage,
		/// returning null for non-controls or controls outside any page.
		/// </summary>
		private static WizardPage GetWizardPageOfComponent(object component)
		{
			Control current;

			if (!(component is Control))
				return null;

			current = (Control) component;
			while (current != null && !(current is WizardPage))
				current = current.Parent;

			return (WizardPage) current;
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			// Subscribed here and removed in Dispose, so a disposed designer stops reacting to
			// selection changes.
			if (selectionService != null) selectionService.SelectionChanged += OnSelectionChanged;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
				if (selectionService != null)
					selectionService.SelectionChanged -= OnSelectionChanged;
			}
			base.Dispose(disposing);
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
		}

		protected override bool GetHitTest(Point point)
		{
			Wizard wizard = (Wizard)Control;
			return wizard.DesignerHitTest(wizard.PointToClient(point));
		}

		/// <summary>
		/// Returning false stops the designer from making the wizard itself the parent of dropped
		/// controls.
		/// </summary>
		public override bool CanParent(System.Windows.Forms.Control control)
		{
			return false;
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			ISelectionService selectionService = (ISelectionService)GetService(typeof(ISelectionService));
			if (selectionService == null)
				return;

			ICollection selComponents = selectionService.GetSelectedComponents();
			Wizard wizard = (Wizard)Component;
			// Only the first selected component found inside a page of this wizard counts; its
			// page becomes current so it is visible for editing.
			foreach (object o in selComponents)
			{
				WizardPage wizardPage = GetWizardPageOfComponent(o);
				if (wizardPage != null && wizardPage.ParentWizard == wizard)
				{
					wizard.CurrentPage = wizardPage;
					break;
				}
			}
		}

		/// <summary>
		/// Хендлер на изменение коллекции страниц.
		/// Добавление.
		/// </summary>
		private void OnAddPageClick(object sender, EventArgs e)
		{
			Wizard wizard = (Wizard)Control;
			Wizard.WizardPageCollection oldPages = wizard.Pages;

			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			// Creating the page through the host sites it on the design surface before it joins
			// the collection; the change notice then lets the designer record the Pages edit.
			WizardPage page = (WizardPage)host.CreateComponent(typeof(WizardPage));
			wizard.Pages.Add(page);
			wizard.CurrentPage = page;

			RaiseComponentChanged(TypeDescriptor.GetProperties(wizard)["Pages"], oldPages, wizard.Pages);
		}

		/// <summary>
		/// Хендлер на изменение коллекции страниц.
		/// Удаление.
		/// </summary>
		private void OnRemovePageClick(object sender, EventArgs e)
		{
			Wizard wizard = (Wizard)Control;

			if (wizard.Pages.Count > 0)
			{
				IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
				// Removes the page currently shown: it is destroyed in the host first, then taken
				// out of the collection.
				WizardPage page = wizard.CurrentPage;
				host.DestroyComponent(page);
				wizard.Pages.Remove(page);
			}
		}
	}
}
