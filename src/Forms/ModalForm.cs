/*
 * Caption-framed user control whose showing, activation and closing are carried out by an
 * IModalFormImplementation obtained from UIManager.UIProvider. The form paints its own border and
 * title strip and narrows DisplayRectangle to match. The implementation's Closing and Closed
 * events are passed on through the form's own events, where handlers can still cancel a close.
 */
using System;
using System.Drawing;



using System.Windows.Forms;
using System.ComponentModel;

using Nemesis.UI.Controls;

namespace Nemesis.UI.Forms
{
	/// <summary>
	/// Модальная форма.
	/// </summary>
	[ToolboxItem(false)]
	public class ModalForm : LocalizableUserControl
	{
		public ModalForm()
		{
			// With no provider at construction no implementation is attached, and Show, Activate
			// and Close then throw InvalidOperationException. CreateImplementation is virtual and
			// called here, so a derived override runs before that class's constructor body.
			if (UIManager.UIProvider != null)
				CreateImplementation();
		}

		// Реализация интерфейса пользователя
		private IModalFormImplementation implementation = null;

		// Изображения в заголовке
		private Image titleImage = null;
		private string titleText = "";

		[
		Category("Appearance"),
		Description("Изображение, которое будет отображаться в заголовке модального окна."),
		DefaultValue(typeof(Image), null)
		]
		public Image TitleImage
		{
			get {return titleImage;}
			set
			{
				titleImage = value;
				Invalidate();
			}
		}

		[
		Category("Appearance"),
		Description("Текст, который будет отображаться в заголовке модального окна."),
		DefaultValue(""),
		Localizable(true)
		]
		public string TitleText
		{
			get {return titleText;}
			set
			{
				titleText = value;
				Invalidate();
			}
		}

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public IModalFormImplementation Implementation
		{
			get
			{
				if (implementation == null)
					throw new InvalidOperationException("Реализация пользовательского интерфейса не подключена.");

				return implementation;
			}

			set
			{
				// An implementation can be attached only once; any later assignment throws, while
				// assigning null when none is attached leaves the form unattached.
				if (implementation != null)
					throw new InvalidOperationException("Реализация пользовательского интерфейса уже подключена.");

				implementation = value;

				if (value != null)
				{
					value.Closed += OnImplementationClosed;
					value.Closing += OnImplementationClosing;
				}
			}
		}

		protected bool HasImplementation
		{
			get {return implementation != null;}
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rect = base.DisplayRectangle;
				// Leaves room for the 1-pixel border and 16-pixel title strip; with no padding, a
				// 337×99 control gets a client area at (1,16) sized 335×82.
				return new Rectangle(rect.X + 1, rect.Y + 16, rect.Width - 2, rect.Height - 17);
			}
		}

		public void Activate()
		{
			Implementation.Activate();
		}

		public bool Close()
		{
			return Implementation.Close();
		}

		public void Show(DocumentForm parent)
		{
			Implementation.Show(parent);
		}

		/// <summary>
		/// Событие закрытия формы.
		/// </summary>
		public event EventHandler Closed;

		/// <summary>
		/// Событие, возникающее перед закрытием формы.
		/// Обработчики могут задать значение свойства Cancel равным True, чтобы отменить закрытие формы.
		/// </summary>
		public event CancelEventHandler Closing;

		protected virtual void CreateImplementation()
		{
			Implementation = UIManager.UIProvider.CreateModalFormImplementation(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{

			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Вызывает событие Closed.
		/// </summary>
		protected virtual void OnClosed(EventArgs e)
		{
			if (Closed != null)
				Closed(this, e);
		}

		/// <summary>
		/// Вызывает событие Closing.
		/// </summary>
		protected virtual void OnClosing(CancelEventArgs e)
		{
			if (Closing != null)
				Closing(this, e);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			// Width-1 and Height-1 keep the outline's right and bottom edges inside the control;
			// the caption fill then covers rows 1–15 and content starts at row 16, matching
			// DisplayRectangle.
			g.DrawRectangle(SystemPens.GradientActiveCaption, 0, 0, Width - 1, Height - 1);

			// Заголовок
			g.FillRectangle(SystemBrushes.ActiveCaption, 1, 1, Width - 2, 15);

			// Содержимое формы
			g.FillRectangle(SystemBrushes.InactiveCaptionText, 1, 16, Width - 2, Height - 17);

			// Заголовок формы
			using (Font font = new Font("Microsoft Sans Serif", 8.75f, FontStyle.Bold, GraphicsUnit.Point))
				g.DrawString(titleText, font, SystemBrushes.ActiveCaptionText, 0, 0);
		}

		#region Обработчики событий

		private void OnImplementationClosed(object sender, EventArgs e)
		{
			OnClosed(e);
		}

		/// <summary>
		/// Forwarding the same CancelEventArgs lets a Closing handler on this form cancel a close
		/// requested through the implementation.
		/// </summary>
		private void OnImplementationClosing(object sender, CancelEventArgs e)
		{
			OnClosing(e);
		}

		#endregion
	}
}
