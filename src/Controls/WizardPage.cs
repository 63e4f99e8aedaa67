/*
 * A wizard page that fills its container and holds header data: a title, a description, and an
 * image given directly or by ImageList index. It also holds two flags, one marking the last page
 * and one marking a page shown without a header. Each of these setters raises Changed only when
 * the value differs. Changed and Activated are both muted while FireEvents is false. An activation
 * requested through FireActivated while layout is suspended through this class's SuspendLayout is
 * held back, and ResumeLayout raises it once before resuming layout.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

namespace Nemesis.UI.Controls
{
    /// <summary>	
    /// Страница мастера.
    /// </summary>	
    [DefaultProperty("Title")]
	[Designer(typeof(WizardPageDesigner))]
	[ToolboxItem(false)]
    public class WizardPage : UserControl
    {
        #region Паблик

        private string title;
        private string description;
        private Image headerImage;

        [Category("Wizard Page")]
        [Description("Возвращает/Устанавливает текст заголовка страницы мастера")]
        [Localizable(true)]
        [DefaultValue(null)]
        [Browsable(true)]
		public string Title
        {
            get { return title; }
            set 
            { 
                // String != compares contents, so assigning equal text raises no Changed event.
                if(value != title)
                {
                    title = value;
                    OnChanged();
                }
            }
        }

        [Category("Wizard Page")]
        [Description("Возвращает/Устанавливает текст описания страницы мастера")]
        [Localizable(true)]
        [DefaultValue(null)]
        [Browsable(true)]
        public string Description
        {
            get { return description; }
            set 
            { 
                if(value != description)
                {
                    description = value;
                    OnChanged();
                }
            }
        }

        [Category("Wizard Page")]
        [Description("Возвращает/Устанавливает картинку заголовка страницы мастера")]
        [DefaultValue(null)]
        [Browsable(true)]
        public Image HeaderImage
        {
            get { return headerImage; }
            set
            {
                // For images and ImageList the comparison is by reference, so a different object
                // with the same picture still raises Changed.
                if(value != headerImage)
                {
                    headerImage = value;
                    OnChanged();
                }
            }
        }

		/// <summary>
		/// Starts at -1, matching DefaultValue(-1) so the designer does not serialize an unset
		/// index. The setter accepts any int without checking it against ImageList.
		/// </summary>
		private int imageIndex = -1;

        [Category("Wizard Page")]
		[Description("Возвращает/Устанавливает индекс картинки из ImageList, которая будет отображена в заголовке страницы мастера")]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[TypeConverter("System.Windows.Forms.ImageIndexConverter")]
		[Browsable(true)]
		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return imageIndex; }
			set
			{
				if (value != imageIndex)
				{
					imageIndex = value;
					OnChanged();
				}
			}
		}

		private ImageList imageList;

        [Category("Wizard Page")]
		[Description("Возвращает/Устанавливает ImageList")]
		[Browsable(true)]
		[DefaultValue(null)]
		public ImageList ImageList
		{
			get { return imageList; }
			set
			{
				if (value != imageList)
				{
					imageList = value;
					OnChanged();
				}
			}
		}

		private bool finishPage;

		[Category("Wizard Page")]
		[Description("Возвращает/Устанавливает факт того, что эта страница последняя в мастере")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool FinishPage
		{
			get { return finishPage; }
			set
			{
				if (value != finishPage)
				{
					finishPage = value;
					OnChanged();
				}
			}
		}

		private bool welcomePage;

		[Category("Wizard Page")]
		[Description("Возвращает/Устанавливает факт того, что эта страница отображается без заголовка")]
		[Browsable(true)]
		[DefaultValue(false)]
		public bool WelcomePage
		{
			get { return welcomePage; }
			set
			{
				if (value != welcomePage)
				{
					welcomePage = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Defaults to true. Setting it to false mutes Changed and Activated, while the setters
		/// still store their values. It is hidden from the designer and not serialized, so it
		/// exists only at run time.
		/// </summary>
		private bool fireEvents = true;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool FireEvents
		{
			get { return fireEvents; }
			set { fireEvents = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Wizard ParentWizard
		{
			get
			{
				// Expects the Wizard three parents above the page. A missing parent
				// (NullReferenceException) or a parent of another type (InvalidCastException) both
				// end in the catch and give null.
				try { return (Wizard)Parent.Parent.Parent; }
				catch { return null; }
			}
		}

		/// <summary>
        /// Возникает при изменении свойств страницы.
        /// </summary>
		[Category("Wizard Page")]
        public event EventHandler Changed;

		/// <summary>
		/// Возникает при активации страницы.
		/// </summary>
		[Category("Wizard Page")]
		public event EventHandler Activated;

		/// <summary>
		/// Создания экземпляра класса WizardPage.
		/// </summary>
		public WizardPage()
		{
			InitializeComponent();

			Dock = DockStyle.Fill;
		}

        #endregion

        #region Протектед

        /// <summary>
        /// Событие изменения.
        /// </summary>
        protected virtual void OnChanged()
        {
            // A change made while FireEvents is false is not replayed later when FireEvents
            // becomes true.
            if(Changed != null && fireEvents)
                Changed(this, EventArgs.Empty);
        }

		/// <summary>
		/// Событие активации.
		/// </summary>
		protected virtual void OnActivated()
		{
			if (Activated != null && fireEvents)
				Activated(this, EventArgs.Empty);
		}

        #endregion

        #region Internal

        internal void FireActivated()
        {
			// While suspended, the activation is only recorded. Several calls in that time
			// collapse into one Activated event, raised later by ResumeLayout.
			if (layoutSuspended)
			{
				activated = true;
			}
			else
			{
				OnActivated();
			}
        }

		/// <summary>
		/// Hides Control.SuspendLayout instead of overriding it, so only calls through a WizardPage
		/// reference set the flag. The flag is a bool, not a count: after nested suspends, the
		/// first ResumeLayout ends the deferral while base layout stays suspended.
		/// </summary>
		public void SuspendLayout()
		{
			base.SuspendLayout();
			layoutSuspended = true;
		}

		public void ResumeLayout()
		{
			ResumeLayout(true);
		}
		public void ResumeLayout(bool performLayout)
		{
			// Cleared first so that the FireActivated call below raises Activated at once instead
			// of recording it again. Handlers therefore run before base layout resumes and is
			// performed.
			layoutSuspended = false;
			// The activated flag is cleared when the pending activation is raised, so a later
			// ResumeLayout does not raise Activated again.
			if (activated)
			{
				activated = false;
				FireActivated();
			}
			base.ResumeLayout(performLayout);
		}
    	#endregion

        #region Дизайнерские методы

		/// <summary>
		/// layoutSuspended is set and cleared only by the SuspendLayout/ResumeLayout pair above.
		/// activated holds at most one pending activation.
		/// </summary>
		private bool layoutSuspended = false;
		private bool activated = false;

		/// <summary>
		/// Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Код, автоматически созданный конструктором компонентов

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "WizardPage";
		}
		#endregion


        #endregion
    }
}
