using System;
using System.Windows.Forms;

namespace Nemesis.UI.Tools
{
    /// <summary>
    /// Динамическая привязка контрола на основании бизнес-правила.
    /// </summary>
    public class DynamicBindingItem
    {
        #region Переменные

        private Control control;
        private Delegate method;
        private DynamicBindingItem parent;
        private int bindingStartsFrom;
        private int timerStart;

        #endregion

        #region Свойства

        /// <summary>
        /// Привязываемый котрол.
        /// </summary>
        public Control Control
        {
            get
            {
                return this.control;
            }
        }

        /// <summary>
        /// Метод политики.
        /// </summary>
        public Delegate Method
        {
            get
            {
                return this.method;
            }
        }

        /// <summary>
        /// Родительская привязка.
        /// </summary>
        public DynamicBindingItem Parent
        {
            get
            {
                return this.parent;
            }
        }

        /// <summary>
        /// Задает действие по умолчанию для свойства Enabled.
        /// </summary>
        public int BindingStartsFrom
        {
            get
            {
                return this.bindingStartsFrom;
            }
        }

        /// <summary>
        /// Время запуска таймера.
        /// </summary>
        public int TimerStart
        {
            get
            {
                return this.timerStart;
            }
        }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Создает привязку.
        /// </summary>
        /// <param name="control">Привязываемый котрол.</param>
        /// <param name="method">Метод политики.</param>
        /// <param name="parent">Родительская привязка.</param>
        /// <param name="bindingStartsFrom">Задает действие по умолчанию для свойства Enabled.</param>
        /// <param name="timerStart">Время запуска таймера.</param>
        public DynamicBindingItem(Control control, Delegate method, DynamicBindingItem parent, int bindingStartsFrom, int timerStart)
        {
            this.control = control;
            this.method = method;
            this.parent = parent;
            this.bindingStartsFrom = bindingStartsFrom;
            this.timerStart = timerStart;
        }

        #endregion
    }
}
