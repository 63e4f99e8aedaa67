using System.Windows.Forms;
using System.ComponentModel;

namespace Nemesis.UI.Forms
{
	/// <summary>
	/// Инструментальная форма.
	/// </summary>
	[ToolboxItem(false)]
	public class ToolForm : DockableForm
	{
		public ToolForm()
		{
			TitleText = "ToolForm";
			AllowDockCenter = false;
		}

		// Сочетание клавиш для быстрого переключения на форму
		private Keys shortcut = Keys.None;

		/// <summary>
		/// Redeclared so that DefaultValue(false) matches the constructor, and the designer does
		/// not serialize the value this class starts with.
		/// </summary>
		[
		Category("Docking"),
		Description("Указывает можно ли будет пользователю прикреплять окно центральную область."),
		DefaultValue(false)
		]
		public new bool AllowDockCenter
		{
			get { return base.AllowDockCenter;  }
			set { base.AllowDockCenter = value; }
		}

		/// <summary>
		/// This class only stores the shortcut.
		/// </summary>
		[
		Category("Behavior"), 
		Description("Указывает сочетание клавиш для быстрого доступа к инструментальному меню."),
		DefaultValue(typeof(Keys), "None")
		]
		public Keys Shortcut
		{
			get {return shortcut;}
			set {shortcut = value;}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public new IToolFormImplementation Implementation
		{
			get { return (IToolFormImplementation)base.Implementation; }

			set
			{
				base.Implementation = value;

				if (value != null)
				{

				}
			}
		}

		/// <summary>
		/// Overrides the base factory, which creates none, so that the provider creates a
		/// tool-form implementation.
		/// </summary>
		protected override void CreateImplementation()
		{
			Implementation = UIManager.UIProvider.CreateToolFormImplementation(this);
		}
	}
}
