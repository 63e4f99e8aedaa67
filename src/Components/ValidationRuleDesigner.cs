/*
 * At design time, takes a ValidationRule out of its provider's Rules when the designer host
 * removes that rule component. Initialize subscribes to the change service's ComponentRemoving
 * event and Dispose unsubscribes. Either step is skipped when the service is unavailable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace Nemesis.UI.Components
{
	/// <summary>
	/// Дизайнер правила проверки.
	/// </summary>
	internal class ValidationRuleDesigner : ComponentDesigner
	{
		/// <summary>
		/// Инициализирует объект.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			IComponentChangeService changeSvc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (null != changeSvc)
				changeSvc.ComponentRemoving += OnComponentRemoving;
		}

		/// <summary>
		/// Освобождает ресурсы.
		/// </summary>
		/// <param name="disposing"><b>true</b>, если вызывается из метода Dispose.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IComponentChangeService changeSvc = (IComponentChangeService)GetService(typeof(IComponentChangeService));
				if (null != changeSvc)
					changeSvc.ComponentRemoving -= OnComponentRemoving;
			}

			base.Dispose(disposing);
		}

		private void OnComponentRemoving(object sender, ComponentEventArgs e)
		{
			if (e.Component is ValidationRule)
			{
				ValidationRule rule = (ValidationRule)e.Component;
				ValidationProvider provider = rule.Provider;
				// The Contains check turns this into a no-op for a rule with no provider or one
				// already taken out. Remove goes through the collection's RemoveItem, which also
				// sets the rule's provider to null.
				if (null != provider && provider.Rules.Contains(rule))
				{
					provider.Rules.Remove(rule);
				}
			}
		}
	}
}
