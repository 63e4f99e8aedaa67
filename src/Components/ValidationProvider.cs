using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nemesis.UI.Components
{
    /// <summary>
    /// Производит валидацию контролов.
    /// </summary>
    [Description("Этот компонент представляет интерфейс для настройки и выполнения валидации контролов.")]
    [ProvideProperty("ValidationRule", typeof(Control))]
    [Designer(typeof(ValidationProviderDesigner))]
    public class ValidationProvider : Component, IExtenderProvider
    {
        /// <summary>
        /// Color.Empty as the valid colour; what a rule does with it is decided in ValidationRule.
        /// </summary>
        private static readonly Color defaultValidColor = Color.Empty;
        private static readonly Color defaultInvalidColor = Color.Pink;

        private ValidationRuleCollection rules;

        private Color validColor = defaultValidColor;
        private Color invalidColor = defaultInvalidColor;

        /// <summary>
        /// Инициализирует новый экземпляр класса ValidationProvider.
        /// </summary>
        public ValidationProvider()
        {
            // The collection gets the owning provider.
            rules = new ValidationRuleCollection(this);
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса ValidationProvider.
        /// </summary>
        public ValidationProvider(IContainer container) : this()
        {
            // Registers with the designer container, so the container disposes this component.
            container.Add(this);
        }

        #region Свойства

        /// <summary>
        /// Возвращает коллекцию правил валидации.
        /// </summary>
        [Browsable(false)]
        [Category("Validation")]
        [Description("Коллекция правил валидации.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValidationRuleCollection Rules
        {
            get
            {
                return rules;
            }
        }

        /// <summary>
        /// Возвращает или задает цвет, индицирующий валидное состояние контрола.
        /// </summary>
        [Category("Appearance")]
        [Description("Цвет, индицирующий валидное состояние контрола.")]
        public Color ValidColor
        {
            get
            {
                return validColor;
            }
            set
            {
                validColor = value;
            }
        }

        /// <summary>
        /// Возвращает или задает цвет, индицирующий невалидное состояние котрола.
        /// </summary>
        [Category("Appearance")]
        [Description("Цвет, индицирующий невалидное состояние контрола.")]
        public Color InvalidColor
        {
            get
            {
                return invalidColor;
            }
            set
            {
                invalidColor = value;
            }
        }

        #endregion

        /// <summary>
        /// Определяет для указанного контрола правило валидации.
        /// </summary>
        /// <param name="control">Котрол, для которого необходимо опреелить правило.</param>
        /// <returns>Соответствующее правило валидации, если правило получилось опреелить, иначе null.</returns>
        [Category("Validation")]
        [Description("Правило валидации.")]
        public ValidationRule GetValidationRule(Control control)
        {
            // Contains is called first so that a control without a rule gives null rather than
            // going through the indexer.
            if (rules.Contains(control))
            {
                return rules[control];
            }

            return null;
        }

        /// <summary>
        /// Выполняет валидацию всех контролов указанным с помощью свойства Rules правилам.
        /// </summary>
        /// <returns>Возвращает результат выполнения валидации.</returns>
        public bool ValidateAll()
        {
            bool result = true;

            foreach (ValidationRule rule in rules)
            {
                // The non-short-circuit &= runs every rule even after one fails, so every invalid
                // control gets coloured.
                result &= rule.Validate();
            }

            // An empty collection gives true.
            return result;
        }

        /// <summary>
        /// Сбрасывает стили во всех контролах.
        /// </summary>
        public void ResetAll()
        {
            foreach (ValidationRule rule in rules)
            {
                rule.Reset();
            }
        }

        #region DefaultValues

        private void ResetValidColor()
        {
            validColor = defaultValidColor;
        }

        /// <summary>
        /// ShouldSerializeX and ResetX are found by name by the designer; they stand in for
        /// DefaultValue, which cannot hold a Color.
        /// </summary>
        private bool ShouldSerializeValidColor()
        {
            return validColor != defaultValidColor;
        }

        private void ResetInvalidColor()
        {
            invalidColor = defaultInvalidColor;
        }

        private bool ShouldSerializeInvalidColor()
        {
            return invalidColor != defaultInvalidColor;
        }

        #endregion

        #region IExtenderProvider

        /// <summary>
        /// Возвращает значение, показывающее, может ли провайдер расширения распространять свойства другому объекту.
        /// </summary>
        /// <param name="extendee">
        ///     Объект, который должен быть расширен провайдером.
        /// </param>
        /// <returns>
        ///     Значение true, если этот объект может быть расширен провайдером; в противном случае — false.
        /// </returns>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            Control control = extendee as Control;
            // Only controls that already have a rule show the ValidationRule property.
            return control != null && rules.Contains(control);
        }

        #endregion
    }
}
