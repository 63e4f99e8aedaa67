using System;
using System.Windows.Forms;
using Nemesis.UI.Tools;
using System.ComponentModel;

namespace Nemesis.UI.Controls
{
    /// <summary>
    /// Класс, предоставляющий поддержку локализации.
    /// </summary>
    [ToolboxItem(false)]
    public class LocalizableUserControl : UserControl
    {
        /// <summary>
        /// Stored only; nothing in this class reads this flag.
        /// </summary>
        bool globalLocalization = true;

        public LocalizableUserControl()
        {
            // The handler is on a static event and keeps this control reachable until Dispose
            // removes it.
            LocalizationManager.LanguageChanged += new EventHandler(this.OnLanguageChanged);
        }

        [Category("Localization")]
        [DefaultValue(true)]
        [Description("Указывает будет ли контрол использовать глобальную локализацию, либо будет локализоваться индивидуально для каждого применения.")]
        public bool GlobalLocalization
        {
            get
            {
                return globalLocalization;
            }
            set
            {
                globalLocalization = value;
            }
        }

        /// <summary>
        /// Возникает после смены языка.
        /// </summary>
        public event EventHandler LanguageChanged;

        /// <summary>
        /// Возникает после применения локализации к компоненту.
        /// </summary>
        public event EventHandler LocalizationApplied;

        internal void FireOnLocalizationApplied()
        {
            OnLocalizationApplied(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate for the same method and target removes the handler added in the
                // constructor.
                LocalizationManager.LanguageChanged -= new EventHandler(OnLanguageChanged);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Вызывает метод ApplyLocalization() а также событие OnCreateControl.
        /// </summary>
        protected override void OnCreateControl()
        {
            // Localization is applied before base.OnCreateControl, so Load handlers already see
            // localized text.
            ApplyLocalization();
            base.OnCreateControl();
        }

        /// <summary>
        /// Вызывает метод ApplyLocalization(), после чего производит выозв события LanguageChanged.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected virtual void OnLanguageChanged(EventArgs e)
        {
            ApplyLocalization();
            if (LanguageChanged != null)
                LanguageChanged(this, e);
        }

        /// <summary>
        /// Вызывает событие LocalizationApplied.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected virtual void OnLocalizationApplied(EventArgs e)
        {
            if (LocalizationApplied != null)
                LocalizationApplied(this, e);
        }

        /// <summary>
        /// Вызывает метод OnLanguageChanged(e).
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Аргументы события.</param>
        void OnLanguageChanged(object sender, EventArgs e)
        {
            OnLanguageChanged(e);
        }

        private void ApplyLocalization()
        {
            // In generation mode no localization is applied, neither on creation nor on a language
            // change.
            if (!LocalizationManager.GenerationMode)
                LocalizationManager.ApplyLocalization(this);
        }
    }
}
