using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Nemesis.UI.Controls;

namespace Nemesis.UI.Forms
{
    /// <summary>
    /// Базовый класс для прикрепляемых окон.
    /// </summary>
    [ToolboxItem(false)]
    public class DockableForm : LocalizableUserControl
    {
        /// <summary>
        /// A fresh Guid per instance until one is set or an implementation takes it over.
        /// </summary>
        private Guid guid = Guid.NewGuid();
        /// <summary>
        /// Set at most once through Implementation; while null, every property works on the local
        /// fields only.
        /// </summary>
        private IDockableFormImplementation implementation;

        private Image titleImage;
        private string titleText = string.Empty;
        private string toolTipText = string.Empty;

        private bool allowClose = true;
        private bool allowCollapse = true;
        private bool allowDockTop = true;
        private bool allowDockBottom = true;
        private bool allowDockLeft = true;
        private bool allowDockRight = true;
        private bool allowDockCenter = true;
        private bool allowFloat = true;

        private bool showOptions = false;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// <para>Внимание! Необходимо переопределить метод CreateImplementation() чтобы не вызывать обращения к внутренним переменным.</para>
        /// </summary>
        public DockableForm()
        {
            // The implementation is created only when a UI provider is present; otherwise the form
            // runs with local fields only.
            if (UIManager.UIProvider != null)
            {
                // A virtual call from the constructor: an override runs before the derived
                // constructor body and its field initializers have run.
                CreateImplementation();
            }
        }

        /// <summary>
        /// Возвращает или задает уникальный идетификатор окна.
        /// </summary>
        [Category("Advanced")]
        [Description("Уникальный идентификатор окна.")]
        public Guid Guid
        {
            get
            {
                // Once an implementation is attached, it holds the value, and the local field is
                // only a copy.
                if (HasImplementation)
                    return Implementation.Guid;
                else
                    return guid;
            }
            set
            {
                // The field is always written, so a value set before attachment is handed over
                // when the implementation is attached.
                guid = value;

                if (HasImplementation)
                    Implementation.Guid = value;
            }
        }

        /// <summary>
        /// Возвращает или задает изображение, отображаемое в вкладке данного окна при его прикреплении.
        /// </summary>
        [Description("Изображение, которое будет отображаться в закладке для данного окна.")]
        [DefaultValue(typeof(Image), null)]
        [Category("Appearance")]
        public Image TitleImage
        {
            get
            {
                if (HasImplementation)
                    return Implementation.TitleImage;
                else
                    return titleImage;
            }
            set
            {
                titleImage = value;

                if (HasImplementation)
                    Implementation.TitleImage = value;
            }
        }

        /// <summary>
        /// Возвращает или задает текст, отображаемый в вкладке данного окна при его прикреплении.
        /// </summary>
        [DefaultValue("")]
        [Description("Текст, который будет отображаться в закладке для данного окна.")]
        [Category("Appearance")]
        [Localizable(true)]
        public string TitleText
        {
            get
            {
                if (HasImplementation)
                    return Implementation.TitleText;
                else
                    return titleText;
            }
            set
            {
                titleText = value;

                if (HasImplementation)
                    Implementation.TitleText = value;
            }
        }

        /// <summary>
        /// Возвращает или задает текст подсказки для данного окна при его прикреплении.
        /// </summary>
        [Description("Текст, который будет появляться в качестве подсказки в закладке данного окна.")]
        [Localizable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string ToolTipText
        {
            get
            {
                if (HasImplementation)
                    return Implementation.ToolTipText;
                else
                    return toolTipText;
            }
            set
            {
                toolTipText = value;

                if (HasImplementation)
                    Implementation.ToolTipText = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь закрывать окно.
        /// </summary>
        [DefaultValue(true)]
        [Category("Docking")]
        [Description("Указывает можно ли будет пользователю закрыть окно.")]
        public bool AllowClose
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowClose;
                else
                    return allowClose;
            }
            set
            {
                allowClose = value;

                if (HasImplementation)
                    Implementation.AllowClose = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь сворачивать окно.
        /// </summary>
        [Description("Указывает можно ли будет пользователю сворачивать окно.")]
        [DefaultValue(true)]
        [Category("Docking")]
        public bool AllowCollapse
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowCollapse;
                else
                    return allowCollapse;
            }
            set
            {
                allowCollapse = value;

                if (HasImplementation)
                    Implementation.AllowCollapse = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к верхнему краю.
        /// </summary>
        [Description("Указывает можно ли будет пользователю прикреплять окно к верхнему краю.")]
        [DefaultValue(true)]
        [Category("Docking")]
        public bool AllowDockTop
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowDockTop;
                else
                    return allowDockTop;
            }
            set
            {
                allowDockTop = value;

                if (HasImplementation)
                    Implementation.AllowDockTop = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к нижнему краю.
        /// </summary>
        [Description("Указывает можно ли будет пользователю прикреплять окно к нижнему краю.")]
        [DefaultValue(true)]
        [Category("Docking")]
        public bool AllowDockBottom
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowDockBottom;
                else
                    return allowDockBottom;
            }
            set
            {
                allowDockBottom = value;

                if (HasImplementation)
                    Implementation.AllowDockBottom = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к левому краю.
        /// </summary>
        [DefaultValue(true)]
        [Category("Docking")]
        [Description("Указывает можно ли будет пользователю прикреплять окно к левому краю.")]
        public bool AllowDockLeft
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowDockLeft;
                else
                    return allowDockLeft;
            }
            set
            {
                allowDockLeft = value;

                if (HasImplementation)
                    Implementation.AllowDockLeft = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к правому краю.
        /// </summary>
        [Category("Docking")]
        [DefaultValue(true)]
        [Description("Указывает можно ли будет пользователю прикреплять окно к правому краю.")]
        public bool AllowDockRight
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowDockRight;
                else
                    return allowDockRight;
            }
            set
            {

                allowDockRight = value;

                if (HasImplementation)
                    Implementation.AllowDockRight = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь прикрапять окно к центральной области.
        /// </summary>
        [DefaultValue(true)]
        [Category("Docking")]
        [Description("Указывает можно ли будет пользователю прикреплять окно центральную область.")]
        public bool AllowDockCenter
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowDockCenter;
                else
                    return allowDockCenter;
            }
            set
            {
                allowDockCenter = value;

                if (HasImplementation)
                    Implementation.AllowDockCenter = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее может ли пользователь отрывать окно от краев.
        /// </summary>
        [DefaultValue(true)]
        [Category("Docking")]
        [Description("Указывает можно ли будет пользователю откреплять окно и делать его плавающим.")]
        public bool AllowFloat
        {
            get
            {
                if (HasImplementation)
                    return Implementation.AllowFloat;
                else
                    return allowFloat;
            }
            set
            {
                allowFloat = value;

                if (HasImplementation)
                    Implementation.AllowFloat = value;
            }
        }

        /// <summary>
        /// Возвращает или задает значение, указывающее будет ли отображаться кнопка настроек.
        /// </summary>
        [Category("Docking")]
        [DefaultValue(false)]
        [Description("Указывает будет ли отображаться кнопка настроек.")]
        public bool ShowOptions
        {
            get
            {
                if (HasImplementation)
                    return Implementation.ShowOptions;
                else
                    return showOptions;
            }
            set
            {
                showOptions = value;

                if (HasImplementation)
                    Implementation.ShowOptions = value;
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее открыто ли окно.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsOpen
        {
            get
            {
                // Throws InvalidOperationException when no implementation is attached; the same
                // holds for IsFloating, IsDocked, IsCollapsed, Activate, Close and Open.
                return Implementation.IsOpen;
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее является ли окно плавающим.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsFloating
        {
            get
            {
                return Implementation.IsFloating;
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее прикреплено ли окно.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsDocked
        {
            get
            {
                return Implementation.IsDocked;
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее свернуто ли в настоящий момент окно.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsCollapsed
        {
            get
            {
                return Implementation.IsCollapsed;
            }
        }

        /// <summary>
        /// Реализация окна.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IDockableFormImplementation Implementation
        {
            get
            {
                // Reading this property without an attached implementation throws; use
                // HasImplementation to check first.
                if (implementation == null)
                    throw new InvalidOperationException("Реализация пользовательского интерфейса не подключена.");

                return implementation;
            }
            set
            {
                // Attachment is one-way: once set, the implementation cannot be replaced or
                // cleared.
                if (implementation != null)
                    throw new InvalidOperationException("Реализация пользовательского интерфейса уже подключена.");

                // Assigning null leaves the form without an implementation, so a later set is
                // still allowed.
                implementation = value;
                if (value != null)
                {
                    // Копируем свойства
                    value.AllowClose = allowClose;
                    value.AllowCollapse = allowCollapse;
                    value.AllowDockBottom = allowDockBottom;
                    value.AllowDockCenter = allowDockCenter;
                    value.AllowDockLeft = allowDockLeft;
                    value.AllowDockRight = allowDockRight;
                    value.AllowDockTop = allowDockTop;
                    value.AllowFloat = allowFloat;
                    value.Guid = guid;
                    value.ShowOptions = showOptions;
                    value.TitleImage = titleImage;
                    value.TitleText = titleText;
                    value.ToolTipText = toolTipText;

                    // These handlers are not removed in Dispose; the implementation keeps a
                    // reference to this form.
                    value.Closed += OnImplementationClosed;
                    value.Closing += OnImplementationClosing;
                    value.DockSituationChanged += OnImplementationDockSituationChanged;
                }
            }
        }

        /// <summary>
        /// Возвращает значение, указывающее присутствует ли для данного экземпляра формы реализация пользовательского интерфейса.
        /// </summary>
        protected bool HasImplementation
        {
            get
            {
                return implementation != null;
            }
        }

        /// <summary>
        /// Активирует окно.
        /// </summary>
        public void Activate()
        {
            // Activate, Close and Open only forward to the implementation.
            Implementation.Activate();
        }

        /// <summary>
        /// Закрывает окно.
        /// </summary>
        /// <returns>True, если окна закрыто. False, если с окна не удалось снять привязку.</returns>
        public bool Close()
        {
            return Implementation.Close();
        }

        /// <summary>
        /// Открывает окно.
        /// </summary>
        public void Open()
        {
            Implementation.Open();
        }

        /// <summary>
        /// Возникает после закрытия окна.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Возникает перед закрытием окна.
        /// </summary>
        public event CancelEventHandler Closing;

        /// <summary>
        /// Возникает после смены положения окна.
        /// </summary>
        public event EventHandler DockSituationChanged;

        /// <summary>
        /// Вызывается для создания реализации.
        /// </summary>
        protected virtual void CreateImplementation()
        {
        }

        /// <summary>
        /// Осуществляет посторонение объекта.
        /// </summary>
        /// <param name="disposing">True для освобождения всех управляемых ресурсов.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Вызывает событие Closed.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected virtual void OnClosed(EventArgs e)
        {
            if (Closed != null)
                Closed(this, e);
        }

        /// <summary>
        /// Вызывает событие Closing.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected virtual void OnClosing(CancelEventArgs e)
        {
            if (Closing != null)
                Closing(this, e);
        }

        /// <summary>
        /// Вызывает событие DockSituationChanged.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected virtual void OnDockSituationChanged(EventArgs e)
        {
            if (DockSituationChanged != null)
                DockSituationChanged(this, e);
        }

        private void OnImplementationClosed(object sender, EventArgs e)
        {
            OnClosed(e);
        }

        private void OnImplementationClosing(object sender, CancelEventArgs e)
        {
            // Handlers can set Cancel on the same args object the implementation passed, so a
            // cancel reaches it.
            OnClosing(e);
        }

        private void OnImplementationDockSituationChanged(object sender, EventArgs e)
        {
            OnDockSituationChanged(e);
        }
    }
}
