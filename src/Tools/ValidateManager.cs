/*
 * Older WinForms validation: each Item wraps one control and, once hooked, checks it on the
 * control's Validating event, painting the back colour with a warning or OK colour and cancelling
 * the event on failure. A check uses the Item's own delegate when set. Otherwise a default
 * applies: a DateInput or TimeInput reports IsValid, and any other control needs non-empty text
 * that converts to the target type if one is given. ValidateManager holds a list of Items: Start
 * hooks them all once, WaitResume switches their checks off or on without unhooking, ValidateAll
 * runs every check directly and ResetAll restores colours. A static helper tests whether a value
 * converts to a type.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Nemesis.UI.Controls;

namespace Nemesis.UI.Tools
{
	#region Структуры
    [Obsolete]
	public struct Colors 
	{
		public Color warningBackColor;
		public Color OKBackColor;
		/// <summary>
		/// Only the warning colour is given here; the OK colour is the system window background.
		/// </summary>
		public Colors(Color warning)
		{
			this.warningBackColor = warning;
			this.OKBackColor = SystemColors.Window;
		}
		public Colors(Color warning, Color OK):this(warning) { this.OKBackColor = OK; }
	}
	#endregion

    [Obsolete("Используйте Nemesis.UI.Components.ValidationRule")]
	public class Item
	{
		#region Члены класса
		private Control control;
	    private CustomValidationDelegate action;
		private Colors actionColors;
	    private Type targetType = null;
        private IFormatProvider formatProvider = null;
		/// <summary>
		/// Gates onValidating: while false the handler returns at once, even if it is still
		/// attached; RestoreValidation exposes this flag.
		/// </summary>
		private bool validate;
		#endregion

		#region Свойства
		public string typeName
		{
			get 	
			{ 
				return this.control.GetType().Name;
			}
		}

		public CustomValidationDelegate Action
		{
			get { return action; }
			set	{ this.action = value; }
		}

		public bool RestoreValidation
		{
			get { return this.validate; }
			set { this.validate = value; }
		}
		public Colors ActionColors
		{
			get { return this.actionColors; }
			set { this.actionColors = value; }
		}

		#endregion

		#region Конструкторы
		/// <summary>
		/// Sets the default colours and leaves validation off until SetValidated; a null control
		/// throws ArgumentNullException.
		/// </summary>
		public Item(Control control)
		{
			this.control = null;
			actionColors = new Colors(Color.Pink);
			validate = false;

			if(control != null) this.control = control;
			else throw new ArgumentNullException("control", "Invalid argument Control!");
		}
		
        public Item(Control control, Type targetType) : this(control, targetType, null) { }

	    public Item(Control control, Type targetType, IFormatProvider formatProvider)
			: this(control)
		{
			this.targetType = targetType;
		    this.formatProvider = formatProvider;
		}

		public Item(Control control, CustomValidationDelegate action)
			: this(control)
		{
			this.action = action;
		}

		public Item (Control control, Colors actionColors)
			: this(control)
		{
			// Both colours are copied, replacing the defaults set by the chained constructor.
			this.actionColors.OKBackColor = actionColors.OKBackColor;
			this.actionColors.warningBackColor = actionColors.warningBackColor;
		}
		#endregion

		#region Методы
		public void SetValidated()
		{
			// Returns early while validation is on, so repeated calls add no second set of
			// handlers.
			if(validate) return;
			this.control.Validating += new CancelEventHandler(onValidating);
			this.control.EnabledChanged += new EventHandler(EnabledChanged);
			this.validate = true;
		}

		/// <summary>
		/// Отключает обработчики, подключенные SetValidated.
		/// </summary>
		internal void SetNotValidated()
		{
			// Removal uses new delegates built from the same target and method, which compare
			// equal to and detach the ones added by SetValidated.
			this.control.Validating -= new CancelEventHandler(onValidating);
			this.control.EnabledChanged -= new EventHandler(EnabledChanged);
			this.validate = false;
		}

		public bool Validate()
		{
			CancelEventArgs e = new CancelEventArgs();
			// Runs the same handler as the Validating event with fresh arguments, so colours are
			// updated too; with validation off nothing cancels and the result is true.
			onValidating(control, e);
			return !e.Cancel;
		}

		public void Reset()
		{
			EnabledChanged(this.control, new EventArgs());
		}

		#endregion

		#region Вспомогательные методы
		private bool DefaultValidator()
		{
			if (this.control is DateInput)
			{
				DateInput dateInput = (DateInput) this.control;
				return dateInput.IsValid;
			}
			if (this.control is TimeInput)
			{
				TimeInput timeInput = (TimeInput) this.control;
				return timeInput.IsValid;
			}
			else
			{
				string text = this.control.Text;
				if (string.IsNullOrEmpty(text)) return false;

				// With targetType Int32, "12" passes, "abc" throws FormatException and fails, and
				// "99999999999" overflows and fails.
				if (this.targetType != null)
				{
					try
					{
					    if (this.formatProvider == null)
					    {
					        Convert.ChangeType(control.Text, this.targetType);
					    }
					    else
					    {
					        Convert.ChangeType(control.Text, this.targetType, this.formatProvider);
					    }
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
			}
			return true;
		}

		private void Act(bool result, CancelEventArgs e)
		{
			if(!result)
			{
				this.control.BackColor = this.actionColors.warningBackColor;
				// Cancelling the Validating event keeps focus in the invalid control.
				e.Cancel = true;
			}
			else
			{
				this.control.BackColor = this.actionColors.OKBackColor;
			}
		}

		#region -Обработка событий-
		private void onValidating(object sender, CancelEventArgs e)
		{
			if(!this.validate) return;
			Control c = (Control)sender;
			// Disabled controls pass and take the plain control colour; hidden ones pass with the
			// OK colour.
			if(!c.Enabled)
			{
				this.control.BackColor = SystemColors.Control;
				return;
			}
			if(!c.Visible)
			{
				this.control.BackColor = this.actionColors.OKBackColor;
				return;
			}

			// A custom delegate replaces the default check entirely.
			if(this.action != null)
			{
				Act(this.action(c), e);
			}
			else
			{
				Act(this.DefaultValidator(), e);
			}
		}

		/// <summary>
		/// Also used by Reset, where it clears any warning colour to match the Enabled state.
		/// </summary>
		private void EnabledChanged(object sender, EventArgs e)
		{
			Control c = (Control)sender;
			if (!c.Enabled)
				c.BackColor = SystemColors.Control;
			else
				c.BackColor = this.actionColors.OKBackColor;
		}
		#endregion
		#endregion
	}

    ///<summary>
    ///Проверка контролов
    ///</summary>
    ///<example>
    ///Для работы с группой контролов следует создать экземпляр ValidateManager.<br></br>
    ///Затем добавить в него необходимые контрол-объекты, якоря.<br></br>
    ///<list>
    ///<item>Для запуска проверки вызвать метод Start()</item>
    ///<item>Для временной приостановки вызвать WaitResume(false), для возобновления
    ///WaitResume(true)</item>
    ///<item>Для проверки контролов OnClick на форме вызвать ValidateAll()</item>
    ///<item>Для очистки цвета контролов всей формы вызвать ResetAll()</item>
    ///</list>
    ///</example>
    [Obsolete("Используйте Nemesis.UI.Components.ValidationProvider")]
    public class ValidateManager
    {
        /// <summary>
        /// Holds Item objects; Add refuses null, and the indexer setter ignores null.
        /// </summary>
        private ArrayList Items;
        private bool working;

        public ValidateManager()
        {
            Items = new ArrayList();
            working = false;
        }

        public ValidateManager(params Item[] ItemList) : this()
        {
            foreach (Item item in ItemList) this.Add(item);
        }

        public void Add(Item item)
        {
            if(item != null) Items.Add(item);
            else throw new ArgumentNullException("item", "Invalid parameter");
        }

        public void AddRange(params Item[] ItemList)
        {
            foreach(Item item in ItemList) this.Add(item);
        }

        public void Remove(Item item)
        {
            // A removed item no longer validates its control.
            if (Items.Contains(item)) item.SetNotValidated();
            Items.Remove(item);
        }

        public Item this[int index]
        {
            get
            {
                // Out-of-range indexes give null instead of throwing.
                if((index >= 0) && (index < Items.Count)) return (Item)Items[index];
                return null;
            }

            set
            {
                if(value != null)Items[index] = value;
            }
        }

        public void Start()
        {
            // working is set only here, so Start hooks items once; items added later are not
            // hooked by a second call.
            if(working) return;

            foreach(Item i in Items)
            {
                i.SetValidated();
            }
            working = true;
        }

        public void WaitResume(bool validate)
        {
            foreach(Item i in Items)
            {
                // Only flips the flag each Item checks; handlers stay attached, so
                // WaitResume(true) after Start resumes checking.
                if(i.RestoreValidation != validate) i.RestoreValidation = validate;
            }
        }

        public bool ValidateAll()
        {
            bool res = true;
            // There is no early exit: every item is validated so each control gets its colour, and
            // two invalid items both turn pink.
            foreach(Item i in Items)
            {
                if (!i.Validate()){ res = false; }
            }
            return res;
        }

        public void ResetAll()
        {
            foreach(Item i in Items)
            {
                i.Reset();
            }
        }

        #region Вспомогательные методы
        public static bool Validate(object value, Type targetType)
        {
            return Validate(value, targetType, null);
        }

        /// <summary>
        /// Returns true when the conversion succeeds, discarding the converted value.
        /// </summary>
        public static bool Validate(object value, Type targetType, IFormatProvider formatProvider)
        {
            try
            {
                if (formatProvider == null)
                {
                    // InvalidCast, Format and Overflow failures return false; a null type still
                    // throws.
                    Convert.ChangeType(value, targetType);
                }
                else
                {
                    Convert.ChangeType(value, targetType, formatProvider);
                }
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

            return true;
        }
        #endregion
    }
}
