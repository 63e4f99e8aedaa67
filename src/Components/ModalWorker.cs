using System;
using System.ComponentModel;
using System.Threading;
using System.Security.Permissions;

using Nemesis.UI.Forms;
using System.Runtime.CompilerServices;

namespace Nemesis.UI.Components
{
	/// <summary>
	/// Компонент, который предназначен для выполнения продолжительных операций.
	/// </summary>
	[
	DefaultEvent("DoWork"),
	Description("Этот компонент предназанчен для выполнения продолжительных операций с блокированием собственной формы "
	+ "(DocumentForm), но без блокирования остальных открытых форм и основного окна приложения.")
	]
	public class ModalWorker : Component
	{
		#region ModalWorker

		#region Constructor

		/// <summary>
		/// Создает новый экземпляр компонента ModalWorker.
		/// </summary>
		public ModalWorker()
		{
			// The delegates are created once per component and reused on every run and progress
			// report.
			threadStart = new WorkerThreadStartDelegate(WorkerThreadStart);
			operationCompleted = new SendOrPostCallback(AsyncOperationCompleted);
			progressReporter = new SendOrPostCallback(ProgressReporter);
		}

		/// <summary>
		/// Создает новый экземпляр компонента ModalWorker и добавляет его в контейнер компонентов заданного контейнера.
		/// </summary>
		public ModalWorker(IContainer container)
			: this()
		{
			// The container disposes this component together with its other components.
			container.Add(this);
		}

		#endregion



		private readonly SendOrPostCallback operationCompleted;
		private readonly SendOrPostCallback progressReporter;
		/// <summary>
		/// Runs DoWork on a thread-pool thread through BeginInvoke. The BeginInvoke result is not
		/// kept.
		/// </summary>
		private readonly WorkerThreadStartDelegate threadStart;
		private bool canCancelWorker;
		private bool workerReportsProgress;
		private Type progressFormType;
		private AsyncOperation asyncOperation;
		private ModalWorkerProgressForm progressForm;
		private bool cancellationPending;
		private bool isRunning;

		/// <summary>
		/// MethodImplOptions.Synchronized on the event accessors makes subscribing and
		/// unsubscribing lock on the instance.
		/// </summary>
		private delegate void WorkerThreadStartDelegate(object argument);

		/// <summary>
		/// Возникает при вызове метода RunWorkerAsync.
		/// Именно в этом секторе производится фоновая операция.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.Synchronized)]
		[
		Category("Asynchronous"),
		Description("Срабатывает при вызове RunWorkerAsync.")
		]
		public event ModalWorkerDoWorkEventHandler DoWork;

		/// <summary>
		/// Возникает при вызове метода ReportProgress.
		/// Именно в этом секторе обрабатывается событие ReportProgress.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.Synchronized)]
		[
		Category("Asynchronous"),
		Description("Срабатывает при вызове ReportProgress.")
		]
		public event ModalWorkerProgressChangedEventHandler ProgressChanged;

		/// <summary>
		/// Возникает при завершении по какой-либо причине фоновой операции.
		/// Например, когда ModalWorker закончил свою работу, она была отменена, либо было выброшено исключение.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.Synchronized)]
		[
		Category("Asynchronous"),
		Description("Срабатывает когда фоновая операция завершается, прерывается, либо выбрасывает исключение.")
		]
		public event ModalWorkerWorkCompletedEventHandler WorkCompleted;

		/// <summary>
		/// Получает значение, показывающе запрошена ли отмена выполнения фоновой операции.
		/// </summary>
		[Browsable(false)]
		public bool CancellationPending
		{
			get { return cancellationPending; }
		}

		/// <summary>
		/// Получает значение, показывающее выполняется ли фоновая операция.
		/// </summary>
		[Browsable(false)]
		public bool IsBusy
		{
			get { return isRunning; }
		}

		/// <summary>
		/// Возвращает/устанавливает значение, показывающее может ли ModalWorker рапортовать о прогрессе выполнения фоновой операции.
		/// </summary>
		[
		Category("Asynchronous"),
		DefaultValue(false),
		Description("Возвращает/устанавливает значение, показывающее может ли ModalWorker рапортовать о прогрессе выполнения фоновой операции.")
		]
		public bool WorkerReportsProgress
		{
			get { return workerReportsProgress; }
			set { workerReportsProgress = value; }
		}

		/// <summary>
		/// Возврщает/устанавливает значение, показывающее может ли ModalWorker отменять незаконченную фоновую операцию.
		/// </summary>
		[
		Category("Asynchronous"),
		DefaultValue(false),
		Description("Возврщает/устанавливает значение, показывающее может ли ModalWorker отменять незаконченную фоновую операцию.")
		]
		public bool WorkerSupportsCancellation
		{
			get { return canCancelWorker; }
			set { canCancelWorker = value; }
		}

		/// <summary>
		/// Возвращает/устанавливает тип формы, используемой для показа прогресса.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(typeof(ModalWorkerProgressForm)),
		Description("Возврщает/устанавливает значение, показывающее может ли ModalWorker отменять незаконченную фоновую операцию.")
		]
		public Type ProgressFormType
		{
			get { return progressFormType; }
			set {
				// Null means the default progress form is used. A non-null type must derive from
				// ModalWorkerProgressForm and must have a public parameterless constructor,
				// because Activator.CreateInstance creates it.
				if (value != null && !typeof(ModalWorkerProgressForm).IsAssignableFrom(value))
					throw new ArgumentException("Тип должен реализовывать интерфейс IIModalWorkerProgressForm.");
				progressFormType = value;
			}
		}

		/// <summary>
		/// Запрашивает отмену фоновой операции.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">
		/// Класс операции не поддерживает отмену.
		/// </exception>
		public void CancelAsync()
		{
			if (!WorkerSupportsCancellation)
				throw new InvalidOperationException("Отмена фоновой операции не поддерживается.");

			cancellationPending = true;
		}

		/// <summary>
		/// Сообщает о прогрессе выполнения фоновой операции.
		/// </summary>
		/// <param name="progressMessage">Сообщение о ходе выполнения</param>
		public void ReportProgress(string progressMessage)
		{
			ReportProgress(progressMessage, null, null);
		}

		/// <summary>
		/// Сообщает о прогрессе выполнения фоновой операции.
		/// </summary>
		/// <param name="progressMessage">Сообщение о ходе выполнения</param>
		/// <param name="userState">Пользовательские данные</param>
		public void ReportProgress(string progressMessage, object userState)
		{
			ReportProgress(progressMessage, null, userState);
		}

		/// <summary>
		/// Сообщает о прогрессе выполнения фоновой операции.
		/// </summary>
		/// <param name="progressPercentage">Процент выполнения</param>
		public void ReportProgress(int progressPercentage)
		{
			ReportProgress(null, progressPercentage, null);
		}

		/// <summary>
		/// Сообщает о прогрессе выполнения фоновой операции.
		/// </summary>
		/// <param name="progressPercentage">Процент выполнения</param>
		/// <param name="userState">Пользовательские данные</param>
		public void ReportProgress(int? progressPercentage, object userState)
		{
			ReportProgress(null, progressPercentage, userState);
		}

		/// <summary>
		/// Сообщает о прогрессе выполнения фоновой операции.
		/// </summary>
		/// <param name="progressMessage">Сообщение о ходе выполнения</param>
		/// <param name="progressPercentage">Процент выполнения</param>
		public void ReportProgress(string progressMessage, int? progressPercentage)
		{
			ReportProgress(progressMessage, progressPercentage, null);
		}

		/// <summary>
		/// Сообщает о прогрессе выполнения фоновой операции.
		/// </summary>
		/// <param name="progressMessage">Сообщение о ходе выполнения</param>
		/// <param name="progressPercentage">Процент выполнения</param>
		/// <param name="userState">Пользовательские данные</param>
		/// <exception cref="System.InvalidOperationException">
		/// ModalWorker не поддерживает отчёт о прогрессе.
		/// </exception>
		public void ReportProgress(string progressMessage, int? progressPercentage, object userState)
		{
			// Throws unless WorkerReportsProgress is set, even when no handler is subscribed.
			if (!WorkerReportsProgress)
				throw new InvalidOperationException("Отчёт о прогрессе фоновой операции не поддерживается.");

			ModalWorkerProgressChangedEventArgs e = new ModalWorkerProgressChangedEventArgs(progressMessage, progressPercentage, userState);

			// After a run has started, handlers run through the context captured by
			// RunWorkerAsync. Before any run, they run synchronously on the caller's thread.
			if (asyncOperation != null)
				asyncOperation.Post(progressReporter, e);
			else
				progressReporter(e);
		}

		/// <summary>
		/// Запускает указанную операцию.
		/// Операция выполняется в отдельном потоке.
		/// </summary>
		/// <param name="parent">Родительская форма</param>
		/// <exception cref="System.InvalidOperationException">
		/// ModalWorker уже запущен.
		/// </exception>
		public void RunWorkerAsync(DocumentForm parent)
		{
			RunWorkerAsync(parent, null);
		}

		/// <summary>
		/// Запускает указанную операцию.
		/// Операция выполняется в отдельном потоке.
		/// </summary>
		/// <param name="parent">Родительская форма</param>
		/// <param name="argument">Аргументы операции</param>
		/// <exception cref="System.InvalidOperationException">
		/// ModalWorker уже запущен.
		/// </exception>
		public void RunWorkerAsync(DocumentForm parent, object argument)
		{
			RunWorkerAsync(parent, argument, null);
		}

		/// <summary>
		/// Запускает указанную операцию.
		/// Операция выполняется в отдельном потоке.
		/// </summary>
		/// <param name="parent">Родительская форма</param>
		/// <param name="argument">Аргументы операции</param>
		/// <param name="progressForm">Форма, используемая для показа прогресса. Если ее значение равно null, то будет использована форма по умолчанию.</param>
		/// <exception cref="System.InvalidOperationException">
		/// ModalWorker уже запущен.
		/// </exception>
		public void RunWorkerAsync(DocumentForm parent, object argument, ModalWorkerProgressForm progressForm)
		{
			// The form is chosen in this order: the form passed in, then ProgressFormType, then
			// the built-in default.
			if (isRunning)
				throw new InvalidOperationException("Фоновая операция уже выполняется.");

			if (progressForm != null)
				this.progressForm = progressForm;
			else if (progressFormType != null)
				this.progressForm = (ModalWorkerProgressForm)Activator.CreateInstance(progressFormType);
			else
				this.progressForm = new DefaultModalWorkerProgressForm();

			// The form is shown before the worker is marked busy, so if Show throws, nothing runs
			// and IsBusy stays false.
			this.progressForm.Show(parent);

			isRunning = true;
			cancellationPending = false;
			// Captures the caller's SynchronizationContext. Call this from the UI thread so that
			// progress and completion events are raised there.
			asyncOperation = AsyncOperationManager.CreateOperation(null);
			threadStart.BeginInvoke(argument, null, null);
		}

		/// <summary>
		/// Вызывает событие DoWork.
		/// </summary>
		protected virtual void OnDoWork(ModalWorkerDoWorkEventArgs e)
		{
			if (DoWork != null)
				DoWork(this, e);
		}

		/// <summary>
		/// Вызывает событие ProgressChanged.
		/// </summary>
		protected virtual void OnProgressChanged(ModalWorkerProgressChangedEventArgs e)
		{
			// User handlers run first, and then the progress form, once a run has made one, is
			// updated whether or not anyone subscribed.
			if (ProgressChanged != null)
				ProgressChanged(this, e);

			// В любом случае отправляем событие на прорисовку в форму, если она есть
			if (progressForm != null)
				progressForm.UpdateProgress(e);
		}

		/// <summary>
		/// Вызывает событие WorkCompleted.
		/// </summary>
		protected virtual void OnRunWorkerCompleted(ModalWorkerWorkCompletedEventArgs e)
		{
			// The progress form is closed even if a WorkCompleted handler throws.
			try {
				if (WorkCompleted != null) WorkCompleted(this, e);
			} finally {
				progressForm.Close();
			}
		}

		#region Обработчики событий

		private void AsyncOperationCompleted(object arg)
		{
			// The flags are cleared before WorkCompleted runs, so IsBusy is already false inside
			// its handlers.
			isRunning = false;
			cancellationPending = false;

			OnRunWorkerCompleted((ModalWorkerWorkCompletedEventArgs)arg);
		}

		private void ProgressReporter(object arg)
		{
			OnProgressChanged((ModalWorkerProgressChangedEventArgs)arg);
		}

		/// <summary>
		/// An exception thrown by DoWork is not rethrown on the worker thread; it is passed on as
		/// Error. A cancelled run discards Result. Cancellation is taken only from e.Cancel, not
		/// from CancellationPending. Exactly one completion is posted per run.
		/// </summary>
		private void WorkerThreadStart(object argument)
		{
			object result = null;
			Exception error = null;
			bool cancelled = false;

			try
			{
				ModalWorkerDoWorkEventArgs e = new ModalWorkerDoWorkEventArgs(argument);
				OnDoWork(e);

				if (e.Cancel)
					cancelled = true;
				else
					result = e.Result;
			}
			catch (Exception ex)
			{
				error = ex;
			}

			asyncOperation.PostOperationCompleted(operationCompleted, new ModalWorkerWorkCompletedEventArgs(result, error, cancelled));
		}

		#endregion
		#endregion
	}
}
