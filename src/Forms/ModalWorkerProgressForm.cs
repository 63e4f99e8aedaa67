using System.Runtime.CompilerServices;
using System.ComponentModel;

using Nemesis.UI.Components;

namespace Nemesis.UI.Forms
{
	/// <summary>
	/// Базовый класс для формы ModalWorker, предназанченной для показа процесса выполнения.
	/// </summary>
	[ToolboxItem(false)]
	public class ModalWorkerProgressForm : ModalForm
	{
		/// <summary>
		/// Вызывается, когда ModalWorker изменяет свой прогресс выполнения.
		/// </summary>
		[
		method: MethodImpl(MethodImplOptions.Synchronized)
		]
		public event ModalWorkerProgressChangedEventHandler ProgressChanged;

		/// <summary>
		/// Внутренний метод, обрабатывающий событие ProgressChanged.
		/// </summary>
		internal void UpdateProgress(ModalWorkerProgressChangedEventArgs e)
		{
			// Internal, so it is called only from within this assembly, which is how ModalWorker
			// does it. Derived forms react by overriding OnProgressChanged or by subscribing to
			// ProgressChanged.
			OnProgressChanged(e);
		}

		/// <summary>
		/// Событие вызова метода UpdateProgress.
		/// </summary>
		protected virtual void OnProgressChanged(ModalWorkerProgressChangedEventArgs e)
		{
			if (ProgressChanged != null)
				ProgressChanged(this, e);
		}
	}
}
