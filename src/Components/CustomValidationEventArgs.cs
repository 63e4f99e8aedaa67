/*
 * Carries the outcome of one custom validation as event data: the constructor seeds validity and
 * an error message, and handlers may overwrite either through the settable properties.
 */
using System;
using System.Windows.Forms;

namespace Nemesis.UI.Components
{
	/// <summary>
	/// Класс, содержащий данные о текущей валидации.
	/// </summary>
	public class CustomValidationEventArgs : EventArgs
	{
		public CustomValidationEventArgs(bool defaultIsValid, string defaultErrorMessage)
		{
			this.isValid = defaultIsValid;
			this.errorMessage = defaultErrorMessage;
		}

		private bool isValid;
		public bool IsValid
		{
			get { return isValid; }
			set { isValid = value; }
		}

		private string errorMessage;
		public string ErrorMessage
		{
			get { return errorMessage; }
			set { errorMessage = value; }
		}
	}
}
