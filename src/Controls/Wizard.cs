/*
 * Wizard is a Windows Forms user control that shows one page at a time from an ordered page
 * collection. Each page sits in a body panel, with a header of title, description and image above
 * it and a row of navigation buttons below. Pages enter through Pages or through the control's own
 * Controls collection, which forwards any WizardPage to Pages. The collection parents each page
 * into the body panel and raises Changed, which makes the wizard re-pick the current page. Button
 * clicks and the GoTo methods run the On...Pressed methods, whose event handlers may cancel or
 * redirect a move before CurrentPage is set. Setting CurrentPage calls ShowWizardPage, which hides
 * every page, fills the header, switches the welcome layout, refreshes the buttons and raises
 * PageShown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Nemesis.UI.Controls
{
    /// <summary>
    /// Класс Wizard высоконастраиваемый пользовательский элемент управления
    /// с помощью которого, строится мастер действий используемый в приложениях
    /// </summary>
    [DefaultProperty("Pages")]
    [ToolboxBitmap(typeof(Wizard))]
    [Designer(typeof(Nemesis.UI.Controls.WizardDesigner))]
    [ToolboxItem(true)]
    public class Wizard : UserControl
    {

        #region Внутренние зависимости

        private Label lineDownLimit;
        private Button btnNext;
        private Button btnCancel;
        private Button btnBack;
        private Panel pnlBody;
        private Panel pnlMain;
        private FlowLayoutPanel pnlButtons;
        private Button btnClose;
        private Button btnFinish;
        private Button btnReset;
        private GradientPanel pnlHeader;
        private PictureBox imgHeader;
        private Label lblDescription;
        private Label lblTitle;

        #endregion
        #region Блок описания объявлений переменных

        private IContainer components = null;
        /// <summary>
        /// Created in the constructor with this wizard as owner; its Changed event drives
        /// OnPageCollectionChanged, and its order decides what Back and Next step to.
        /// </summary>
        private WizardPageCollection pages;

        /// <summary>
        /// The page on screen. ShowWizardPage sets it to null when the collection is empty and
        /// falls back to the first page whenever it is not in the collection.
        /// </summary>
        private WizardPage currentPage =  null;
        /// <summary>
        /// The last page whose FireActivated was called, so redisplaying the same page, for example
        /// after one of its attributes changes, does not activate it again.
        /// </summary>
        private WizardPage activatedPage =  null;

        /// <summary>
        /// pnlBody's anchors from before the welcome layout docked it; read back only when leaving
        /// that layout, so it is meaningful only while isWelcomePage is true.
        /// </summary>
        private AnchorStyles originalAnchors;

        /// <summary>
        /// Holds pnlBody's distances from pnlMain's left, top, right and bottom edges, not a size,
        /// so the body can be rebuilt to fit pnlMain's size at restore time.
        /// </summary>
        private Padding originalPadding;
        /// <summary>
        /// Backing flags for the button properties. UpdateButtonsStates combines the visibility
        /// flags with the finish-page and design-mode rules, so a true flag alone does not make a
        /// button visible. isWelcomePage records whether the welcome layout is currently applied.
        /// </summary>
        private bool
            resetButtonEnabled = true,
            backButtonEnabled = true,
            nextButtonEnabled = true,
            finishButtonEnabled = true,
            cancelButtonEnabled = true,
            closeButtonEnabled = true,
            resetButtonVisible = false,
            backButtonVisible = true,
            nextButtonVisible = true,
            finishButtonVisible = false,
            cancelButtonVisible = true,
            fireEvents = true,
            isWelcomePage = false;

        #endregion

        /// <summary>
        /// Osnovnoi konstrootor klassa
        /// </summary>
        public Wizard()
        {
            InitializeComponent();
            // InitializeComponent adds only non-page controls through the forwarding Controls
            // collection, so nothing there needs Pages before it is created here.
            this.pages = new WizardPageCollection(this);
            this.pages.Changed += new EventHandler(this.OnPageCollectionChanged);
            // Needs both the buttons from InitializeComponent and the pages collection, because it
            // reads pages.Count. With no pages yet it disables Back and Next.
            this.UpdateButtonsStates();          
        }

        /// <summary>
        /// vozvrashaet kollekciu stranuic, vhodiashih v sostav mastera
        /// </summary>
        [Description("Возвращает колекцию страниц")]
        [Browsable(true), Category("Wizard"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public WizardPageCollection Pages
        {
            get
            {
                return pages;
            }
        }

        /// <summary>
        /// Получает или задает текущую страницу
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardPage CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                // Ignores pages not in the collection and a reassignment of the current page, so
                // ShowWizardPage and its events run only on a real move. A Redirect to a page
                // outside the collection is dropped here.
                if (value != currentPage && pages.Contains(value))
                {
                    currentPage = value;
                    ShowWizardPage();
                }
            }
        }

        #region Wizard Buttons Props

        /// <summary>
        /// Возвращает/Устанавливает включенность кнопки «Сбросить»
        /// </summary>
        [Description("Возвращает/Устанавливает включенность\tкнопки 'Сбросить'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]
        public bool ResetButtonEnabled
        {
            get
            {
                return resetButtonEnabled;
            }
            set
            {
                // Every button property setter follows this pattern: only a real change raises
                // WizardButtonsChanged and refreshes the buttons, so repeating a value does
                // nothing.
                if (value != resetButtonEnabled)
                {
                    resetButtonEnabled = value;
                    OnWizardButtonsChanged();
                }
            }
        }
        /// <summary>
        /// Возвращает/Устанавливает включенность кнопки «Назад»
        /// </summary>
        [Description("Возвращает/Устанавливает включенность\tкнопки 'Назад'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]
        public bool BackButtonEnabled
        {
            get
            {
                return backButtonEnabled;
            }
            set
            {
                if (value != backButtonEnabled)
                {
                    backButtonEnabled = value;
                    OnWizardButtonsChanged();
                }
            }
        }
      
        /// <summary>
        /// Возвращает/Устанавливает включенность кнопки «Дальше»
        /// </summary>
        [Description("Возвращает/Устанавливает включенность\tкнопки 'Вперёд'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]    
        public bool NextButtonEnabled
        {
            get
            {
                return nextButtonEnabled;
            }
            set
            {
                if (value != nextButtonEnabled)
                {
                    nextButtonEnabled = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает включенность кнопки «Завершить»
        /// </summary>
        [Description("Возвращает/Устанавливает включенность\tкнопки 'Завершить'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]    
        public bool FinishButtonEnabled
        {
            get
            {
                return finishButtonEnabled;
            }
            set
            {
                if (value != finishButtonEnabled)
                {
                    finishButtonEnabled = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает включенность кнопки «Отмена»
        /// </summary>
        [Description("Возвращает/Устанавливает включенность\tкнопки 'Отмена'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]      
        public bool CancelButtonEnabled
        {
            get
            {
                return cancelButtonEnabled;
            }
            set
            {
                if (value != cancelButtonEnabled)
                {
                    cancelButtonEnabled = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает включенность кнопки «Закрыть»
        /// </summary>
        [Description("Возвращает/Устанавливает включенность\tкнопки 'Закрыть'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]        
        public bool CloseButtonEnabled
        {
            get
            {
                return closeButtonEnabled;
            }
            set
            {
                if (value != closeButtonEnabled)
                {
                    closeButtonEnabled = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает видимость кнопки «Сбросить»
        /// </summary>
        [Description("Возвращает/Устанавливает видимость кнопки\t'Сбросить'")]
        [Browsable(true), Category("Wizard"), DefaultValue(false)]
        public bool ResetButtonVisible
        {
            get
            {
                return resetButtonVisible;
            }
            set
            {
                if (value != resetButtonVisible)
                {
                    resetButtonVisible = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает видимость кнопки «Назад»
        /// </summary>
        [Description("Возвращает/Устанавливает видимость кнопки\t'Назад'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]      
        public bool BackButtonVisible
        {
            get
            {
                return backButtonVisible;
            }
            set
            {
                if (value != backButtonVisible)
                {
                    backButtonVisible = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает видимость кнопки «Дальше»
        /// </summary>
        [Description("Возвращает/Устанавливает видимость кнопки\t'Дальше'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]    
        public bool NextButtonVisible
        {
            get
            {
                return nextButtonVisible;
            }
            set
            {
                if (value != nextButtonVisible)
                {
                    nextButtonVisible = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает видимость кнопки «Завершить»
        /// </summary>
        [Description("Возвращает/Устанавливает видимость кнопки\t'Завершить'")]
        [Browsable(true), Category("Wizard"), DefaultValue(false)]     
        public bool FinishButtonVisible
        {
            get
            {
                return finishButtonVisible;
            }
            set
            {
                if (value != finishButtonVisible)
                {
                    finishButtonVisible = value;
                    OnWizardButtonsChanged();
                }
            }
        }

        /// <summary>
        /// Возвращает/Устанавливает видимость кнопки «Отмена»
        /// </summary>
        [Description("Возвращает/Устанавливает видимость кнопки\t'Отмена'")]
        [Browsable(true), Category("Wizard"), DefaultValue(true)]      
        public bool CancelButtonVisible
        {
            get
            {
                return cancelButtonVisible;
            }
            set
            {
                if (value != cancelButtonVisible)
                {
                    cancelButtonVisible = value;
                    OnWizardButtonsChanged();
                }
            }
        }
        #endregion
        /// <summary>
        /// Получает или задает значение указывающее разрешена ли генерация событий
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FireEvents
        {
            get
            {
                return fireEvents;
            }
            set
            {
                // Needs no refresh, unlike the button properties: every On... method reads the
                // flag at the moment it would raise its event. Turning it off silences events, but
                // navigation still happens.
                fireEvents = value;
            }
        }
        #region Обработчики событий
        /// <summary>
        /// Handlers receive the current page as sender, not the wizard, and that page is null when
        /// the wizard has no pages.
        /// </summary>
        public delegate void WizardEventHandler(WizardPage sender, WizardEventArgs e);

        /// <summary>
        /// Удаляет добавляет обработчик нажатия кнопки «Назад»
        /// </summary>
        [Category("Wizard")]
        public event WizardEventHandler Back;
            
        /// <summary>
        /// Удаляет добавляет обработчик нажатия кнопки «Дальше»
        /// </summary>
        [Category("Wizard")]
        public event WizardEventHandler Next;

        /// <summary>
        /// Удаляет добавляет обработчик нажатия кнопки «Завершить»
        /// </summary>
        [Category("Wizard")]
        public event WizardEventHandler Finish;


        /// <summary>
        /// Удаляет добавляет обработчик нажатия кнопки «Отмена»
        /// </summary>
        [Category("Wizard")]
        public event EventHandler Cancel;

        /// <summary>
        /// Удаляет добавляет обработчик нажатия кнопки «Закрыть»
        /// </summary>
        [Category("Wizard")]
        public event EventHandler Close;

        /// <summary>
        /// Удаляет добавляет обработчик нажатия кнопки «Сбросить»
        /// </summary>
        [Category("Wizard")]
        public event WizardEventHandler Reset;

        /// <summary>
        /// Удаляет добавляет обработчик показа страницы
        /// </summary>
        [Category("Wizard")]
        public event WizardEventHandler PageShown;

        /// <summary>
        /// Удаляет добавляет обработчик события изменения состояния кнопок мастера
        /// </summary>
        [Category("Property\tChanged")]
        public event EventHandler WizardButtonsChanged;
        #endregion
        #region Обработчики событий UI

        /// <summary>
        /// Обработчик события нажатия кнопки «Отмена»
        /// </summary>        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnCancelPressed();
        }

        /// <summary>
        /// Вызывает обработчик события при нажатии кнопки «Дальше»
        /// </summary>        
        private void btnNext_Click(object sender, EventArgs e)
        {
            // Clicks go through the same protected On... methods as GoToNextPage and GoToPrevPage,
            // so a subclass that overrides them changes both paths.
            OnNextPressed();
        }

        /// <summary>
        /// Вызывает обработчик события при нажатии кнопки «Завершить»
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            OnFinishPressed();
        }

        /// <summary>
        /// Вызывает обработчик события при нажатии кнопки «Назад»
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        /// <summary>
        /// Вызывает обработчик события при нажатии кнопки «Закрыть»
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            OnClosePressed();
        }



        /// <summary>
        /// Вызывает обработчик события при нажатии кнопки «Сбросить»
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            OnResetPressed();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated method

        /// <summary>
        /// Builds the header, body and button panels. pnlButtons flows right to left, so Close,
        /// added first, sits rightmost and Reset, added last, leftmost. Back, Next and Cancel start
        /// disabled until the constructor's UpdateButtonsStates sets them.
        /// </summary>
        private void InitializeComponent()
        {
            this.lineDownLimit = new System.Windows.Forms.Label();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlHeader = new GradientPanel();
            this.imgHeader = new System.Windows.Forms.PictureBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.pnlMain.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgHeader)).BeginInit();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lineDownLimit
            // 
            this.lineDownLimit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lineDownLimit.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lineDownLimit.Location = new System.Drawing.Point(4, 333);
            this.lineDownLimit.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.lineDownLimit.Name = "lineDownLimit";
            this.lineDownLimit.Size = new System.Drawing.Size(542, 2);
            this.lineDownLimit.TabIndex = 16;
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Enabled = false;
            this.btnNext.Location = new System.Drawing.Point(216, 3);
            this.btnNext.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 12;
            this.btnNext.Text = "&Дальше >";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(383, 3);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "&Отмена";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.Enabled = false;
            this.btnBack.Location = new System.Drawing.Point(135, 3);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 13;
            this.btnBack.Text = "< &Назад";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.Location = new System.Drawing.Point(8, 72);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(534, 253);
            this.pnlBody.TabIndex = 1;
            this.pnlBody.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.pnlBody_ControlRemoved);
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.Controls.Add(this.pnlHeader);
            this.pnlMain.Controls.Add(this.pnlBody);
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(550, 325);
            this.pnlMain.TabIndex = 11;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.imgHeader);
            this.pnlHeader.Controls.Add(this.lblDescription);
            this.pnlHeader.Controls.Add(this.lblTitle);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.EndColor = System.Drawing.SystemColors.ScrollBar;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(550, 64);
            this.pnlHeader.StartColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlHeader.TabIndex = 0;
            // 
            // imgHeader
            // 
            this.imgHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgHeader.BackColor = System.Drawing.Color.Transparent;
            this.imgHeader.Location = new System.Drawing.Point(496, 8);
            this.imgHeader.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
            this.imgHeader.Name = "imgHeader";
            this.imgHeader.Size = new System.Drawing.Size(48, 48);
            this.imgHeader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgHeader.TabIndex = 0;
            this.imgHeader.TabStop = false;
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.BackColor = System.Drawing.Color.Transparent;
            this.lblDescription.Location = new System.Drawing.Point(22, 29);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(462, 30);
            this.lblDescription.TabIndex = 1;
            this.lblDescription.Text = "Описание страницы мастера";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTitle.AutoEllipsis = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 10F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblTitle.Location = new System.Drawing.Point(8, 6);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(486, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Заголовок страницы мастера";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnClose);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnFinish);
            this.pnlButtons.Controls.Add(this.btnNext);
            this.pnlButtons.Controls.Add(this.btnBack);
            this.pnlButtons.Controls.Add(this.btnReset);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlButtons.Location = new System.Drawing.Point(0, 340);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.pnlButtons.Size = new System.Drawing.Size(550, 32);
            this.pnlButtons.TabIndex = 17;
            this.pnlButtons.WrapContents = false;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(469, 3);
            this.btnClose.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "За&крыть";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnFinish
            // 
            this.btnFinish.Location = new System.Drawing.Point(297, 3);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(75, 23);
            this.btnFinish.TabIndex = 15;
            this.btnFinish.Text = "&Завершить";
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(49, 3);
            this.btnReset.Margin = new System.Windows.Forms.Padding(3, 3, 8, 3);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 16;
            this.btnReset.Text = "Сбросить";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // Wizard
            // 
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.lineDownLimit);
            this.Controls.Add(this.pnlMain);
            this.Name = "Wizard";
            this.Size = new System.Drawing.Size(550, 372);
            this.Enter += new System.EventHandler(this.Wizard_Enter);
            this.Leave += new System.EventHandler(this.Wizard_Leave);
            this.pnlMain.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgHeader)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void Wizard_Enter(object sender, EventArgs e)
        {
        }

        private void Wizard_Leave(object sender, EventArgs e)
        {
      
        }

        /// <summary>
        /// поддерживает внутреннюю консистентность wizard page
        /// </summary>    
        private void pnlBody_ControlRemoved(object sender, ControlEventArgs e)
        {
            // Keeps Pages in step when a page leaves the body through pnlBody.Controls instead of
            // through Pages. Removing a page that is no longer listed does nothing.
            if (e.Control is WizardPage)
            {
                pages.Remove((WizardPage)e.Control);
            }
        }

        /// <summary>
        /// kollekciya content mastera, soderjit stranici vipolniauswie dannie zadgachki
        /// </summary>
        public class WizardPageCollection : Collection<WizardPage>
        {
            /// <summary>
            /// vlastelin kollekcii
            /// </summary>
            private Wizard owner;
            /// <summary>
            /// Raised after every insert, removal and clear. The sender is the inserted page for
            /// inserts and the collection otherwise.
            /// </summary>
            public event EventHandler Changed;
            /// <summary>
            /// osnovnoi konstrooktor klassa koleksii
            /// sozdaet novii ekzemplar
            /// </summary>
            public WizardPageCollection(Wizard owner)
            {
                this.owner = owner;
            }

            protected override void ClearItems()
            {
                // As in RemoveItem, the items go before their controls leave the body, and each
                // page stops redrawing the wizard.
                WizardPage[] removed = new WizardPage[Count];
                // The pages are copied first because base.ClearItems empties the list the loop
                // below walks.
                CopyTo(removed, 0);
                base.ClearItems();
                foreach (WizardPage page in removed)
                {
                    page.Changed -= new EventHandler(owner.OnWizardPageAttributesChanged);
                    owner.pnlBody.Controls.Remove(page);
                }
                // Raised once for the whole clear, not once per page, so the wizard redisplays a
                // single time and ends with no current page.
                RaiseChanged();
            }

            protected override void InsertItem(int index, WizardPage item)
            {
                // A duplicate is ignored with no error and no Changed event, so a page is never
                // listed or parented twice.
                if (!Contains(item))
                {
                    base.InsertItem(index, item);
                    // Parenting into pnlBody places the page in the body; ShowWizardPage decides
                    // whether it is visible.
                    owner.pnlBody.Controls.Add(item);
                    // OnPageCollectionChanged ignores the sender and only checks whether the
                    // current page is still listed, so the first insert into an empty collection
                    // makes that page current.
                    RaiseChanged(item);
                }
            }

            protected override void RemoveItem(int index)
            {
                // The item is removed before the control, so the body's ControlRemoved handler
                // finds nothing left to remove in the list.
                WizardPage page = this[index];
                base.RemoveItem(index);
                owner.pnlBody.Controls.Remove(page);
                RaiseChanged();
            }
            /// <summary>
            /// Hides the settable indexer of Collection&lt;T&gt;, so code holding a
            /// WizardPageCollection reference can only read pages by index.
            /// </summary>
            public new WizardPage this[int index]
            {
                get { return base[index]; }
            }

            protected void RaiseChanged()
            {
                if (Changed != null)
                {
                    Changed(this, EventArgs.Empty);
                }
            }
            protected void RaiseChanged(WizardPage value)
            {
                if (Changed != null)
                {
                    Changed(value, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// kolekciya elementov mastera
        /// c usuolenizm mogyt dobavlatsa tolko elementi tipa WizardPage
        /// </summary>
        public class WizardControlCollection : Control.ControlCollection
        {
            public WizardControlCollection(Wizard owner)
                : base(owner)
            {
            }
            public override void Add(Control value)
            {
                // Sending pages to Pages puts them under pnlBody instead of the wizard itself, so
                // a page added through Controls gets the same bookkeeping as one added to Pages.
                if (value is WizardPage)
                {
                    ((Wizard)Owner).Pages.Add((WizardPage)value);
                }
                else
                {
                    base.Add(value);
                }
            }
        }

        /// <summary>
        /// argumenti event hendlera wizarda
        /// </summary>
        public class WizardEventArgs : EventArgs
        {
            private WizardPage page;
            /// <summary>
            /// Set to true by a Next, Back or Finish handler to stop the default move. Reset and
            /// PageShown handlers get these arguments too, but the wizard does not read them there.
            /// </summary>
            private bool cancel = false;

            /// <summary>
            /// Set by a handler to jump to another page instead of the neighbour. The Cancel check
            /// runs first, so a cancelled move ignores it, and CurrentPage drops it if the page is
            /// not in the collection.
            /// </summary>
            private WizardPage redirect = null;
            public WizardEventArgs(WizardPage page)
            {
                this.page = page;
            }
            public WizardPage CurrentPage
            {
                get
                {
                    return page;
                }
            }
            public bool Cancel
            {
                get
                {
                    return cancel;
                }
                set
                {
                    cancel = value;
                }
            }
            public WizardPage Redirect
            {
                get
                {
                    return redirect;
                }
                set
                {
                    redirect = value;
                }
            }
        }
        protected void UpdateButtonsStates()
        {
            // A finish page swaps the normal buttons for Close: it hides Reset, Back, Next, Finish
            // and Cancel whatever their flags say.
            bool isFinishPage = (currentPage != null && currentPage.FinishPage);
          

            btnReset.Enabled = resetButtonEnabled;
            btnReset.Visible = resetButtonVisible && !isFinishPage;

            // In design mode Back and Next stay visible and enabled so the designer can step
            // through pages, apart from the limits applied just below.
            btnBack.Enabled = backButtonEnabled || DesignMode;
            btnBack.Visible = (backButtonVisible && !isFinishPage) || DesignMode;

            // Back is disabled on the first page and when there are no pages. The Count test comes
            // first, so pages[0] is never read on an empty list.
            if (pages.Count == 0 || currentPage == pages[0])
            {
                btnBack.Enabled = false;
            }

            btnNext.Enabled = nextButtonEnabled || DesignMode;

            btnNext.Visible = (nextButtonVisible && !isFinishPage) || DesignMode;

            // At run time Next stays enabled on the last page. With three pages and the third
            // current, OnNextPressed finds 2 + 1 < 3 false and stays put unless a handler
            // redirects. In design mode Next is disabled there.
            if (pages.Count == 0 || (DesignMode && currentPage == pages[pages.Count - 1]))
            {
                btnNext.Enabled = false;
            }

            btnFinish.Enabled = finishButtonEnabled;
            btnFinish.Visible = finishButtonVisible && !isFinishPage;

            btnCancel.Enabled = cancelButtonEnabled;
            btnCancel.Visible = cancelButtonVisible && !isFinishPage;

            btnClose.Enabled = closeButtonEnabled;
            // Close is the only button shown on a finish page and is hidden on every other page.
            btnClose.Visible = isFinishPage;
        }
        protected void ShowWizardPage()
        {  
            // Layout is suspended so that hiding pages and re-docking the body lead to one layout
            // pass at ResumeLayout.
            pnlMain.SuspendLayout();
            pnlBody.SuspendLayout();

            // Every page is hidden and unhooked so that only the shown page's Changed event
            // triggers a redisplay. Removing a handler that was never attached has no effect.
            foreach (WizardPage page in pages)
            {
                page.Visible = false;
                page.Changed -= new EventHandler(OnWizardPageAttributesChanged);
            }

            if (pages.Count > 0)
            {
                // Covers both a null current page and one that has been removed from the
                // collection.
                if (!pages.Contains(currentPage))
                {
                    currentPage = pages[0];
                }

                // An explicit HeaderImage wins, then ImageList[ImageIndex] if the index lies
                // within 0..Count-1, otherwise no image. With ImageIndex 3 and a three-image list
                // the header shows no image.
                if (currentPage.HeaderImage != null)
                {
                    imgHeader.Image = currentPage.HeaderImage;
                }
                else if (currentPage.ImageList != null && currentPage.ImageIndex >= 0 && currentPage.ImageIndex < currentPage.ImageList.Images.Count)
                {
                    imgHeader.Image = currentPage.ImageList.Images[currentPage.ImageIndex];
                }
                else
                    imgHeader.Image = null;

                lblTitle.Text = currentPage.Title;
                lblDescription.Text = currentPage.Description;
                // The page was unhooked in the loop above, so it holds exactly one subscription
                // however often it is redisplayed.
                currentPage.Changed += new EventHandler(OnWizardPageAttributesChanged);
                if (!currentPage.WelcomePage)
                {

                    //Восстанавливаем (если надо) исходное расположение всех контролов
                    if (isWelcomePage)
                    {
                        pnlHeader.Visible = true;
                        pnlBody.Dock = DockStyle.None;
                        pnlBody.Left = originalPadding.Left;
                        pnlBody.Top = originalPadding.Top;
                        // With the designer layout, the body was saved at Left 8, Top 72 in a
                        // 550x325 pnlMain, giving padding 8,72,8,0. Width is then 550-8-8 = 534
                        // and height 325-72-0 = 253, the original size if pnlMain has not been
                        // resized.
                        pnlBody.Width = pnlMain.Width - originalPadding.Left - originalPadding.Right;
                        pnlBody.Height = pnlMain.Height - originalPadding.Top - originalPadding.Bottom;
                        pnlBody.Anchor = originalAnchors;
                        isWelcomePage = false;
                    }
                }
                else
                {
                    if (!isWelcomePage)
                    {  
                        /*при первом обращении к welcome page сохраняем расположение
                         всех контролов и разворачиваем тело на всю область*/
                        originalAnchors = pnlBody.Anchor;
                        // Right and Bottom are gaps to pnlMain's edges: 550 - (8 + 534) = 8 and
                        // 325 - (72 + 253) = 0 for the designer layout.
                        originalPadding = new Padding(pnlBody.Left, pnlBody.Top, pnlMain.Width - pnlBody.Right, pnlMain.Height - pnlBody.Bottom);
                        pnlHeader.Visible = false;
                        pnlBody.Dock = DockStyle.Fill;
                        isWelcomePage = true;
                    }

                }

                // Activation fires only when the page differs from the last activated one. It
                // happens before the page is made visible.
                if (currentPage != activatedPage)
                {
                    activatedPage = currentPage;
                    currentPage.FireActivated();
                }
                currentPage.Visible = true;
            }
            else
            {
                // With no pages nothing is shown, and the header keeps its last title, description
                // and image.
                currentPage = null;
            }

            UpdateButtonsStates();

            pnlBody.ResumeLayout();
            pnlMain.ResumeLayout();

            // Raised after layout resumes on every call, including redisplays caused by attribute
            // changes and by collection changes.
            OnPageShown();
        }

        internal bool DesignerHitTest(Point point)
        {
            // Converts a point in the wizard's client coordinates to pnlButtons' coordinates via
            // the screen, because the button locations are relative to that panel.
            point = pnlButtons.PointToClient(PointToScreen(point));

            Rectangle nextBounds = new Rectangle(btnNext.Location, btnNext.Size);
            Rectangle backBounds = new Rectangle(btnBack.Location, btnBack.Size);
            // Only Next and Back are tested; a point on any other button returns false.
            return (nextBounds.Contains(point) || backBounds.Contains(point));
        }

        /// <summary>
        /// выполняет метод OnNextPressed
        /// </summary>
        public void GoToNextPage()
        {
            OnNextPressed();
        }

        /// <summary>
        /// выполняет метод OnBackPressed
        /// </summary>
        public void GoToPrevPage()
        {
            OnBackPressed();
        }

        /// <summary>
        /// закрывает wizard
        /// </summary>
        public void CloseWizard()
        {
            // With no page or a non-finish page this raises Cancel; on a finish page, where only
            // Close is shown, it raises Close.
            if (currentPage == null || !currentPage.FinishPage)
            {
                OnCancelPressed();
            }
            else
            {
                OnClosePressed();
            }
        }
        /// <summary>
        /// vipolniauis na izmenenii collekcii
        /// </summary>
        protected virtual void OnPageCollectionChanged(object sender, EventArgs e)
        {
            // A current page that is missing, including null on the first insert, forces a full
            // redisplay; otherwise only Back and Next may need updating for the new order.
            if (!pages.Contains(currentPage))
            {
                ShowWizardPage();
            }
            else
            {
                UpdateButtonsStates();
            }
        }
        protected virtual void OnWizardButtonsChanged()
        {
            // The event is raised before the buttons are refreshed, so a handler sees the new
            // property value but the old button state.
            if (WizardButtonsChanged != null && fireEvents)
            {
                WizardButtonsChanged(this, EventArgs.Empty);
            }
            UpdateButtonsStates();
        }
        /// <summary>
        /// vipolniaten napryamyu metodami
        /// btnNext_Click
        /// </summary>
        protected virtual void OnNextPressed()
        {
            WizardEventArgs e = new WizardEventArgs(currentPage);
            if (Next != null && fireEvents)
            {
                Next(currentPage, e);
            }
            // A cancelled move stops here, so neither Redirect nor the default step is applied.
            if (e.Cancel) 
                return;

            if (e.Redirect != null)
            {
                CurrentPage = e.Redirect;
            }

            else
            {
                // Steps to the following page only when one exists. With no current page, or on
                // the last page, nothing changes.
                if (currentPage != null && pages.IndexOf(currentPage) + 1 < pages.Count)
                {
                    CurrentPage = pages[pages.IndexOf(currentPage) + 1];
                }
            }
        }

        protected virtual void OnFinishPressed()
        {
            // Moves exactly like Next: a handler that does not cancel or redirect sends the wizard
            // to the following page, if there is one.
            WizardEventArgs e = new WizardEventArgs(currentPage);
            if (Finish != null && fireEvents)
            {
                Finish(currentPage, e);
            }
            if (e.Cancel) 
                return;

            if (e.Redirect != null)
            {
                CurrentPage = e.Redirect;
            }
            else
            {
                if (currentPage != null && pages.IndexOf(currentPage) + 1 < pages.Count)
                {
                    CurrentPage = pages[pages.IndexOf(currentPage) + 1];
                }
            }
        }
        protected virtual void OnBackPressed()
        {
            WizardEventArgs e = new WizardEventArgs(currentPage);
            if (Back != null && fireEvents)
            {
                Back(currentPage, e);
            }
            if (e.Cancel) 
                return;

            if (e.Redirect != null)
            {
                CurrentPage = e.Redirect;
            }
            else
            {
                // Steps back only when the current page is past index 0, so Back on the first page
                // does nothing without a Redirect.
                if (currentPage != null && pages.IndexOf(currentPage) > 0)
                {
                    CurrentPage = pages[pages.IndexOf(currentPage) - 1];
                }
            }
        }
        protected virtual void OnCancelPressed()
        {
            EventArgs e = new EventArgs();
            // No page change or state change happens here; what cancelling means is left entirely
            // to handlers.
            if (Cancel != null && fireEvents)
            {
                Cancel(this, e);
            }
        }
        protected virtual void OnClosePressed()
        {
            EventArgs e = new EventArgs();
            if (Close != null && fireEvents)
            {
                Close(this, e);
            }
        }
        protected virtual void OnResetPressed()
        {
            // Nothing is read back from the arguments, so Cancel or Redirect set by a handler has
            // no effect.
            WizardEventArgs e = new WizardEventArgs(currentPage);
            if (Reset != null && fireEvents)
            {
                Reset(currentPage, e);
            }
        }
        protected virtual void OnPageShown()
        {
            WizardEventArgs e = new WizardEventArgs(currentPage);
            if (PageShown != null && fireEvents)
            {
                PageShown(currentPage, e);
            }

            if (currentPage != null)
            {
                // Focus moves to the page after PageShown handlers have run.
                currentPage.Focus();
            }
        }
   
        /// <summary>
        /// vnytrennii metod
        /// </summary>
        internal void OnWizardPageAttributesChanged(object sender, EventArgs e)
        {
            // Reached through the current page's Changed event, hooked in ShowWizardPage. It
            // redraws the header and buttons without activating the page again.
            ShowWizardPage();
        }
        /// <summary>
        /// реинициализация объекта ControlCollection внутри Control
        /// </summary>
        protected override Control.ControlCollection CreateControlsInstance()
        {
            // Replaces the wizard's control collection so that any WizardPage added to Controls is
            // sent to Pages and the body panel.
            return new WizardControlCollection(this);
        }

    }
}
