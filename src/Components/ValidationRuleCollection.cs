/*
 * Keeps a ValidationProvider's rules keyed by each rule's Control, so a second rule for the same
 * control is rejected. Adding or replacing a rule points it at the owning provider, and removing
 * or clearing points it at null.
 */
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Nemesis.UI.Components
{
	public class ValidationRuleCollection : KeyedCollection<Control, ValidationRule>
	{
		private ValidationProvider owner;
		public ValidationRuleCollection(ValidationProvider owner)
		{
			this.owner = owner;
		}

		protected override Control GetKeyForItem(ValidationRule item)
		{
			return item.Control;
		}

		protected override void InsertItem(int index, ValidationRule item)
		{
			base.InsertItem(index, item);
			item.SetProvider(owner);
		}

		protected override void SetItem(int index, ValidationRule item)
		{
			base.SetItem(index, item);
			item.SetProvider(owner);
		}

		protected override void ClearItems()
		{
			// Rules are detached before base.ClearItems empties the list, because after that they
			// can no longer be enumerated.
			foreach (ValidationRule item in this)
				item.SetProvider(null);
			
			base.ClearItems();
		}

		protected override void RemoveItem(int index)
		{
			this[index].SetProvider(null);

			base.RemoveItem(index);
		}
	}

}
