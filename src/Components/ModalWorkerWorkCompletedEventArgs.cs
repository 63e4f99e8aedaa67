using System;
using System.ComponentModel;

namespace Nemesis.UI.Components
{
	/// <summary>
	/// Содержит информацию для события WorkCompleted.
	/// </summary>
	public class ModalWorkerWorkCompletedEventArgs : AsyncCompletedEventArgs
	{
		private object result;

		/// <summary>
		/// Инициализирует новый экземпляр класса ModalWorkerWorkCompletedEventArgs.
		/// </summary>
		/// <param name="result">Результат фоновой операции</param>
		/// <param name="error">Ошибка, возникшая в процессе выполнения фоновой операции</param>
		/// <param name="cancelled">Была ли при выполнении фоновой операции запрошена отмена</param>
		public ModalWorkerWorkCompletedEventArgs(
			object result,
			Exception error,
			bool cancelled)
			: base(error, cancelled, null)
		{
			this.result = result;
		}

		/// <summary>
		/// Получает значение, возвращенное фоновой операцией.
		/// Перед обращением к этому свойству рекомендуется проверять не возникла ли ошибка в обработчике, а также не была ли отменена операция.
		/// </summary>
		public object Result
		{
			get
			{
				// Throws InvalidOperationException if the operation was cancelled, or
				// TargetInvocationException wrapping Error if it failed. Check Cancelled and Error
				// first.
				RaiseExceptionIfNecessary();
				return result;
			}
		}
	}
}
