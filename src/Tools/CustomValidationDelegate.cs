/*
 * Obsolete delegate that takes a control and returns a bool for custom validation.
 */
namespace Nemesis.UI.Tools
{
	using System;
	using System.Windows.Forms;

	[Obsolete("Используйте Nemesis.UI.Components.CustomValidationHander(Control control)")]
	public delegate bool CustomValidationDelegate(Control sender);
}
