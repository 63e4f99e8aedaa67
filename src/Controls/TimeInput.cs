/*
 * Lets the user type a time of day as HH:mm, or as HH:mm:ss when ShowSeconds is on. UpdateFormat
 * sets the edit mask and the parse format together, so the two always match. Value and IsValid
 * parse the typed text with that format, and treat an empty box as null or valid only when
 * AllowEmpty is set. When focus leaves or '.' is typed, CompleteInput pads each typed part to two
 * digits, so a lone hour digit 9 becomes 09.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

namespace Nemesis.UI.Controls
{
    /// <summary>
    /// Контрол для ввода времени.
    /// </summary>
    [ToolboxBitmap(typeof(TimeInput))]
    [Description("Контрол для ввода времени.")]
    [ToolboxItem(true)]
    public class TimeInput : MaskedTextBox
    {
        /// <summary>
        /// Parse formats; each one pairs with the mask of the same length below.
        /// </summary>
        private const string shortFormat = "HH:mm";
        private const string longFormat = "HH:mm:ss";

        private const string shortTimeMask = "00:00";
        private const string longTimeMask = "00:00:00";

        /// <summary>
        /// Parsing uses the invariant culture, so the result does not depend on the thread culture.
        /// </summary>
        private static DateTimeFormatInfo formatInfo = CultureInfo.InvariantCulture.DateTimeFormat;

        private string currentFormat;
        private bool showSeconds = false;
        private bool allowEmpty = false;

        /// <summary>
        /// Инициализиует новый экземпляр класса TimeInput.
        /// </summary>
        public TimeInput()
        {
            Culture = CultureInfo.GetCultureInfo("ru-RU");
            // This must run before Value or IsValid is read, because currentFormat stays null
            // until UpdateFormat assigns it.
            UpdateFormat();
        }

        /// <summary>
        /// Возвращает или задает маску.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Mask
        {
            // With no setter, the mask can only be changed through ShowSeconds, so it cannot drift
            // from currentFormat.
            get
            {
                return base.Mask;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее будут ли отображаться секунды.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Указывает отображать ли секунды.")]
        public bool ShowSeconds
        {
            get
            {
                return showSeconds;
            }
            set
            {
                if (value != showSeconds)
                {
                    showSeconds = value;
                    UpdateFormat();
                }
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее будет ли пустое значения считаться валидным.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Указывает является ли пустое значение правильным.")]
        public bool AllowEmpty
        {
            get
            {
                return allowEmpty;
            }
            set
            {
                allowEmpty = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Nullable<DateTime> Value
        {
            get
            {
                if (allowEmpty && IsEmpty)
                {
                    return null;
                }
                else
                {
                    // With AllowEmpty off, an empty or out-of-range entry such as 25:00 makes
                    // ParseExact throw a FormatException; check IsValid first.
                    return DateTime.ParseExact(this.Text, currentFormat, formatInfo);
                }
            }
            set
            {
                if (value != null)
                {
                    // The date part is dropped, and so are the seconds when ShowSeconds is off.
                    this.Text = value.Value.ToString(currentFormat);
                }
                else
                {
                    this.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее находится ли контрол в валидном состоянии.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsValid
        {
            get
            {
                if (allowEmpty && IsEmpty)
                {
                    return true;
                }
                else
                {
                    DateTime dummy;
                    // Same test as the Value getter, but it returns false instead of throwing; for
                    // example, 24:00 fails because HH only accepts 00 to 23.
                    return DateTime.TryParseExact(this.Text, currentFormat, formatInfo,
                        DateTimeStyles.None, out dummy);
                }
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее пусто ли содержимое кнотрола.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEmpty
        {
            get
            {
                // Only digits the user typed count, and the ':' literals do not, so a box showing
                // just the separators is empty.
                return MaskedTextProvider.AssignedEditPositionCount == 0;
            }
        }

        /// <summary>
        /// Обрабатывает событие KeyPress.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // The dot is a completion key; marking the key as handled keeps it from being treated
            // as typed input.
            if (e.KeyChar == '.')
            {
                CompleteInput();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Обрабатывает событие Enter.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);

            // Selecting everything on entry lets new typing replace the whole previous time.
            this.SelectAll();
        }

        /// <summary>
        /// Обрабатывает событие Leave.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnLeave(EventArgs e)
        {
            // Completion runs before base.OnLeave, so Leave handlers already see the padded text.
            CompleteInput();
            base.OnLeave(e);
        }

        /// <summary>
        /// Обновляет формат по текущей маски.
        /// </summary>
        private void UpdateFormat()
        {
            if (showSeconds)
            {
                base.Mask = longTimeMask;
                currentFormat = longFormat;
            }
            else
            {
                base.Mask = shortTimeMask;
                currentFormat = shortFormat;
            }
        }

        /// <summary>
        /// Выполняет дзполнение опущенных значений.
        /// </summary>
        private void CompleteInput()
        {
            // The edits below reach the box only through the Text assignment at the end of this
            // method.
            MaskedTextProvider provider = MaskedTextProvider;
            provider.IncludeLiterals = false;
            provider.IncludePrompt = false;

            int caretPosition = SelectionStart;

            // Hours sit in mask positions 0 and 1, minutes in 3 and 4, and seconds in 6 and 7,
            // because positions 2 and 5 are ':' literals.
            string hours = provider.ToString(false, false, 0, 2);
            if (hours.Length > 0)
            {
                int val = 0;
                if (int.TryParse(hours, out val))
                {
                    // The "D2" format pads a single digit, so 7 is written back as "07".
                    provider.Replace(val.ToString("D2"), 0);
                    // The caret goes to the first slot after the last part that was completed: 3
                    // is the start of the minutes, 6 the start of the seconds and 8 the end of the
                    // long mask.
                    caretPosition = 3;
                }
            }

            string mins = provider.ToString(false, false, 3, 2);
            if (mins.Length > 0)
            {
                int val = 0;
                if (int.TryParse(mins, out val))
                {
                    provider.Replace(val.ToString("D2"), 3);
                    caretPosition = 6;
                }
            }

            if (showSeconds)
            {
                string secs = provider.ToString(false, false, 6, 2);
                if (secs.Length > 0)
                {
                    int val = 0;
                    if (int.TryParse(secs, out val))
                    {
                        provider.Replace(val.ToString("D2"), 6);
                        caretPosition = 8;
                    }
                }
            }

            // Writing the text replaces what is shown, so the caret is restored afterwards.
            Text = provider.ToDisplayString();
            SelectionStart = caretPosition;
        }
    }
}
