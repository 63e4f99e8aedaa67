using System;
using System.Windows.Forms;

using Nemesis.UI.Controls;

namespace Nemesis.UI.Tools
{
	/// <summary>
	/// Stateless checks that return a bool for one control; Native mode is the only path here that
	/// throws for an unsupported control type.
	/// </summary>
	public static class ValidationHelper
	{
		/// <summary>
		/// <para>Определяет, заполнен ли текст для указанного контрола</para>
		/// </summary>
		/// <param name="control">Контрол, в котором производится проверка текста</param>
		/// <returns>Результат проверки</returns>
		public static bool ValidateTextRequired(Control control)
		{
			// Whitespace-only text counts as empty, so "   " fails the check.
			return !StringIsEmpty(control.Text, true);
		}

		/// <summary>
		/// <para>Определяет, выбран ли какой-либо элемент для указанного контрола</para>
		/// </summary>
		/// <remarks>
		/// <para>Может использоваться для проверки выбранных элементов ComboBox, ListBox, 
		/// ListView, DataGridView.</para>
		/// </remarks>
		/// <param name="control">Контрол, в котором производится проверка выбранных элементов</param>
		/// <param name="required">Является ли свойство обязательным</param>
		/// <returns>Результат проверки</returns>
		public static bool ValidateSelected(Control control, bool required)
		{
		    var controlText = control.Text;
		    var notEmpty = !StringIsEmpty(controlText, true);
			// Blank text short-circuits: it passes only when the field is optional, before any
			// selection is examined. A ListView or DataGridView has no text of its own, so its
			// selection decides, and an optional one passes with none.
			if (!notEmpty && !(control is ListView) && !(control is DataGridView)) return !required;
			if (control is ComboBox)
			{
				return (((ComboBox)control).SelectedItem != null);
			}
			if (control is ListBox)
			{
				return ((ListBox)control).SelectedItems.Count > 0;
			}
			if (control is ListView)
			{
				return ((ListView)control).SelectedItems.Count > 0 || !required;
			}
			if (control is DataGridView)
			{
				return ((DataGridView)control).SelectedRows.Count > 0 || !required;
			}

			// Non-blank text on a control type not listed above always fails, even when required
			// is false.
			return false;
		}

		/// <summary>
		/// <para>Определяет, приводим ли текст, указанного контрола к указанному типу</para>
		/// </summary>
		/// <param name="control">Контрол, с которым производится проверка приведения типов</param>
		/// <param name="targetType">Тип, в который следует проверить приведение контрола</param>
		/// <param name="formatProvider">Интерфейс для получения символа-разделителя десятичных знаков</param>
		/// <param name="required">Является ли свойство обязательным</param>
		/// <returns>Результат проверки</returns>
		public static bool ValidateTargetType(Control control, Type targetType, IFormatProvider formatProvider,
			bool required)
		{
		    var controlText = control.Text;
		    var controlContainsText = !StringIsEmpty(controlText, true);
			// Blank text returns before conversion, so it is never parsed; optional blank fields
			// pass.
			if (! controlContainsText) return !required;
			try
			{
				// The converted value is discarded; only whether the conversion throws matters.
				// Exceptions other than the three caught ones propagate to the caller;
				// "99999999999" into Int32 overflows and gives false.
				ConvertedToTarget(controlText, targetType, formatProvider);
				return true;
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}

		/// <summary>
		/// <para>Определяет, приводим ли текст, указанного контрола к указанному типу</para>
		/// </summary>
		/// <param name="control">Контрол, с которым производится проверка приведения типов</param>
		/// <param name="targetTypeCode">Код типа, в который следует проверить приведение контрола</param>
		/// <param name="formatProvider">Интерфейс для получения символа-разделителя десятичных знаков</param>
		/// <param name="required">Является ли свойство обязательным</param>
		/// <returns>Результат проверки</returns>
		public static bool ValidateTargetType(Control control, TypeCode targetTypeCode,
			IFormatProvider formatProvider, bool required)
		{
		    var controlText = control.Text;
		    var controlContainsText = !StringIsEmpty(controlText, true);
			// Same rule as the Type overload: blank text skips conversion and passes only when
			// optional.
			if (! controlContainsText) return !required;
			try
			{
				// Result discarded as above; overflow gives false, other exceptions are not caught.
				ConvertedToTarget(controlText, targetTypeCode, formatProvider);
				return true;
			}
			catch (InvalidCastException)
			{
				return false;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}

		/// <summary>
		/// <para>Определяет, является ли введенный текст в указанный контрол корректным с помощью встроенных методов</para>
		/// </summary>
		/// <param name="control">Контрол, в котором производится проверка текста</param>
		/// <returns>Результат проверки</returns>
		public static bool ValidateNative(Control control)
		{
			// Date and time inputs answer from their own IsValid instead of parsing Text.
			if(control is DateInput)
			{
				return ((DateInput)control).IsValid;
			}
			if (control is TimeInput)
			{
				return ((TimeInput)control).IsValid;
			}

		    // Any other control type is a usage error, reported as an exception rather than as a
		    // false result.
		    throw new Exception 
				(String.Format("Контрол {0} не поддерживает режим валидации Native.", control.GetType().FullName));
		}

		/// <summary>
		/// Приводит введенный текст к указанному типу.
		/// </summary>
		/// <param name="value">Контрольное значение</param>
		/// <param name="targetType">Тип, к которому необходимо привести значение</param>
		/// <param name="formatProvider">Интерфейс для получения символа-разделителя десятичных знаков</param>
		/// <returns>Приведенное значение. Если значение не было задано, то возвращается null</returns>
		/// <exception cref="ArgumentNullException">Отсутствует тип назначения.</exception>
		/// <exception cref="InvalidCastException">Операция приведения типа не поддерживается.</exception>
		/// <exception cref="FormatException">Значение выходит за рамки допустимого диапазона для требуемого типа.</exception>
		public static object ConvertedToTarget(string value, Type targetType, IFormatProvider formatProvider)
		{
			// The type is checked before the text, so a null type throws even when the value is
			// blank.
			if (targetType == null)
			{
			    throw new ArgumentNullException("targetType");
			}
			// Whitespace-only input becomes null instead of reaching Convert, which would reject
			// it for most types.
			if (StringIsEmpty(value, true))
			{
			    return null;
			}
			// Without a provider Convert uses the current culture, so "1,5" to Double depends on
			// the machine's decimal separator.
			return formatProvider == null 
				? Convert.ChangeType(value, targetType) 
				: Convert.ChangeType(value, targetType, formatProvider);
		}

		/// <summary>
		/// Приводит введенный текст к указанному типу.
		/// </summary>
		/// <param name="value">Контрольное значение</param>
		/// <param name="targetTypeCode">Код типа, к которому необходимо привести значение</param>
		/// <param name="formatProvider">Интерфейс для получения символа-разделителя десятичных знаков</param>
		/// <returns>Приведенное значение. Если значение не было задано, то возвращается null</returns>
		/// <exception cref="ArgumentNullException">Отсутствует тип назначения.</exception>
		/// <exception cref="InvalidCastException">Операция приведения типа не поддерживается.</exception>
		/// <exception cref="FormatException">Значение выходит за рамки допустимого диапазона для требуемого типа.</exception>
		public static object ConvertedToTarget(string value, TypeCode targetTypeCode, IFormatProvider formatProvider)
		{
			// TypeCode.Empty is rejected before the text is looked at, matching the null check of
			// the Type overload.
			if (targetTypeCode == TypeCode.Empty)
			{
				throw new ArgumentException("targetTypeCode не может быть TypeCode.Empty", "targetTypeCode");
			}
			if (StringIsEmpty(value, true))
			{
			    return null;
			}
			return formatProvider == null 
				? Convert.ChangeType(value, targetTypeCode) 
				: Convert.ChangeType(value, targetTypeCode, formatProvider);
		}

		/// <summary>
		/// <para>Приводит введенную переменную к строковому типу</para>
		/// </summary>
		/// <param name="value">Контрольное значение</param>
		/// <param name="formatProvider">Интерфейс для получения символа-разделителя десятичных знаков</param>
		/// <returns>Строковое значение</returns>
		public static string ConvertedFromTarget(object value, IFormatProvider formatProvider)
		{
			if (value == null)
			{
				return String.Empty;
			}
			// Null becomes an empty string, mirroring how ConvertedToTarget turns blank text into
			// null.
			return formatProvider == null 
				? (string) Convert.ChangeType(value, TypeCode.String) 
				: (string) Convert.ChangeType(value, TypeCode.String, formatProvider);
		}

		/// <summary>
		/// <para>Определяет, является ли строка пустой</para>
		/// </summary>
		/// <param name="value">Строка, которую нужно проверить</param>
		/// <param name="trim">Требуется ли обрезать пробелы</param>
		/// <returns>Результат проверки</returns>
		public static bool StringIsEmpty(string value, bool trim)
		{
		    // && binds tighter than ||, so trimming is applied only to a non-null, non-empty
		    // string.
		    return string.IsNullOrEmpty(value) || trim && value.Trim().Length == 0;
		}
	}
}
