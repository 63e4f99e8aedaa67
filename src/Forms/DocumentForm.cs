using System.ComponentModel;

namespace Nemesis.UI.Forms
{
    /// <summary>
    /// Базовый класс для окон сущностей.
    /// </summary>
    [ToolboxItem(false)]
    public class DocumentForm : DockableForm
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// <para>Внимание! Необходимо переопределить метод CreateImplementation() чтобы не вызывать обращения к внутренним переменным.</para>
        /// </summary>
        public DocumentForm() 
        {
            // Свойства по умолчанию для форм сущностей
            TitleText = "DocumentForm";
            // Only the center area stays allowed, so the document can be docked only there unless
            // these values are changed.
            base.AllowDockTop = false;
            base.AllowDockBottom = false;
            base.AllowDockLeft = false;
            base.AllowDockRight = false;
            // The properties below redeclare these flags only to give them DefaultValue(false), so
            // the designer serializes them against the new defaults.
            base.AllowFloat = false;
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к верхнему краю.
        /// </summary>
        [Description("Указывает можно ли будет пользователю прикреплять окно к верхнему краю.")]
        [DefaultValue(false)]
        [Category("Docking")]
        public new bool AllowDockTop
        {
            get
            {
                return base.AllowDockTop;
            }
            set
            {
                base.AllowDockTop = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к нижнему краю.
        /// </summary>
        [Description("Указывает можно ли будет пользователю прикреплять окно к нижнему краю.")]
        [Category("Docking")]
        [DefaultValue(false)]
        public new bool AllowDockBottom
        {
            get
            {
                return base.AllowDockBottom;
            }
            set
            {
                base.AllowDockBottom = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к левому краю.
        /// </summary>
        [DefaultValue(false)]
        [Description("Указывает можно ли будет пользователю прикреплять окно к левому краю.")]
        [Category("Docking")]
        public new bool AllowDockLeft
        {
            get
            {
                return base.AllowDockLeft;
            }
            set
            {
                base.AllowDockLeft = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к правому краю.
        /// </summary>
        [DefaultValue(false)]
        [Description("Указывает можно ли будет пользователю прикреплять окно к правому краю.")]
        [Category("Docking")]
        public new bool AllowDockRight
        {
            get
            {
                return base.AllowDockRight;
            }
            set
            {
                base.AllowDockRight = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь отрывать окно от краев.
        /// </summary>
        [DefaultValue(false)]
        [Category("Docking")]
        [Description("Указывает можно ли будет пользователю откреплять окно и делать его плавающим.")]
        public new bool AllowFloat
        {
            get
            {
                return base.AllowFloat;
            }
            set
            {
                base.AllowFloat = value;
            }
        }

        /// <summary>
        /// Реализация окна.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new IDocumentFormImplementation Implementation
        {
            get
            {
                // The cast throws InvalidCastException if a plain IDockableFormImplementation was
                // attached through the base property.
                return (IDocumentFormImplementation)base.Implementation;
            }
            set
            {
                base.Implementation = value;
            }
        }

        /// <summary>
        /// Вызывается для создания реализации.
        /// </summary>
        protected override void CreateImplementation()
        {
            // Runs from the base constructor, before the body of this constructor; it relies only
            // on UIManager.UIProvider, which the base has checked for null.
            Implementation = UIManager.UIProvider.CreateDocumentFormImplementation(this);
        }
    }
}
