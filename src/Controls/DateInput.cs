/*
 * Date entry box on a masked text box. The mask's slashes are date separators, which are dots
 * under ru-RU, so the text reads as dd.MM.yyyy: the exact format that Value and IsValid parse with
 * invariant format data. On a typed dot or on leaving the control, CompleteInput pads the day and
 * month and widens a short year. It then moves the caret past the last part it completed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Nemesis.UI.Controls
{
	/// <summary>
	/// Контрол для ввода даты.
	/// </summary>
	[
	ToolboxItem(true),
	ToolboxBitmap(typeof(DateInput)),
	Description("Контрол для ввода даты.")
	]
	public class DateInput : MaskedTextBox
	{
		public DateInput()
		{
			this.Culture = CultureInfo.GetCultureInfo("ru-RU");
			base.Mask = "00/00/0000";
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new string Mask
		{
			get {return base.Mask;}
		}

		private const string format = "dd.MM.yyyy";
		private static DateTimeFormatInfo formatInfo = CultureInfo.InvariantCulture.DateTimeFormat;

		// Минимальное/Максимальное возможные значения
		private const string defaultMinValue = "01.01.1800";
		/// <summary>
		/// Parsed with the invariant culture, which puts the month first, so this is 31 December
		/// 9998; the minimum is 1 January 1800. Only IsValid checks these bounds.
		/// </summary>
		private const string defaultMaxValue = "12.31.9998";
		private DateTime minValue = DateTime.Parse(defaultMinValue, formatInfo);
		private DateTime maxValue = DateTime.Parse(defaultMaxValue, formatInfo);

		[
		Category("Behavior"), 
		Description("Указывает минимальную допустимую дату."),
		DefaultValue(typeof(DateTime), defaultMinValue)
		]
		public DateTime MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}
		[
		Category("Behavior"), 
		Description("Указывает максимальную допустимую дату."),
		DefaultValue(typeof(DateTime), defaultMaxValue)
		]
		public DateTime MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		// Является ли пустое значение допустимым
		private bool allowEmpty = false;

		[
		Category("Behavior"), 
		Description("Указывает является ли пустое значение правильным."),
		DefaultValue(false)
		]
		public bool AllowEmpty
		{
			get { return allowEmpty; }
			set { allowEmpty = value; }
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public DateTime? Value
		{
			// An empty box yields null only when AllowEmpty is set; otherwise the text must match
			// dd.MM.yyyy exactly or ParseExact throws, and no range check is made.
			get
			{
				if (allowEmpty && IsEmpty)
					return null;

				return DateTime.ParseExact(this.Text, format, formatInfo);
			}

			set
			{
				if (value == null)
					this.Text = String.Empty;
				else
					this.Text = value.Value.ToString(format);
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool IsValid
		{
			get
			{
				if (allowEmpty && IsEmpty)
					return true;

				DateTime value;

				if (DateTime.TryParseExact(this.Text, format, formatInfo, DateTimeStyles.None, out value))
				{
					if (value >= minValue && value <= maxValue)
						return true;
				}

				return false;
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool IsEmpty
		{
			get
			{
				// Counts filled edit positions, so a box holding only separators and prompts
				// counts as empty.
				return (MaskedTextProvider.AssignedEditPositionCount == 0);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			// Нажата точка
			if (e.KeyChar == '.')
			{
				// Завершить ввод
				CompleteInput();
				// Marking the key handled keeps the dot out of the mask once the parts are
				// completed.
				e.Handled = true;
			}
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			// Выделить всё
			this.SelectAll();
		}

		/// <summary>
		/// Completion runs before base.OnLeave so Leave handlers already see the padded text.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			// Завершить ввод
			CompleteInput();

			base.OnLeave(e);
		}

		/// <summary>
		/// Reads each part without prompts or literals, so only typed digits come back; e.g. day
		/// "5", month "3" and year "97" become "05", "03" and "1997", leaving the caret at 10. A
		/// blank or unparsable part is left alone and doesn't move the caret.
		/// </summary>
		private void CompleteInput()
		{
			MaskedTextProvider provider = this.MaskedTextProvider;
			provider.IncludeLiterals = false;
			provider.IncludePrompt = false;
			int selection = this.SelectionStart;

			// Дополняем день
			string day = provider.ToString(false, false, 0, 2);
			if (day.Length > 0)
			{
				int d = 0;
				if (Int32.TryParse(day, out d))
				{
					provider.Replace(d.ToString("D2"), 0);
					selection = 3;
				}
			}
			
			// Дополняем месяц
			string month = provider.ToString(false, false, 3, 2);
			if (month.Length > 0)
			{
				int m = 0;
				if (Int32.TryParse(month, out m))
				{
					provider.Replace(m.ToString("D2"), 3);
					selection = 6;
				}
			}

			// Дополняем год
			string year = provider.ToString(false, false, 6, 4);
			if (year.Length > 0)
			{
				int y = 0;
				if (Int32.TryParse(year, out y))
				{
					// Years below 100 get a century: 50–99 become 1950–1999 and 0–49 become
					// 2000–2049, e.g. 23 becomes 2023; larger years are written back unchanged.
					if (y < 100)
					{
						if (y >= 50)
							y += 1900;
						else
							y += 2000;
					}

					provider.Replace(y.ToString(), 6);
					selection = 10;
				}
			}

			this.Text = provider.ToDisplayString();
			this.SelectionStart = selection;
		}
	}
}
