/*
 * Builds an example document form with three labelled inputs checked by a validation provider,
 * plus two buttons. One button runs every rule and reports the outcome through UIManager. The
 * other starts a background worker that reports three progress steps and then shows its result or
 * its error. The provider and the worker are fields, so the button and worker handlers set up in
 * the constructor can still reach them after it returns.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Nemesis.UI.Components;
using Nemesis.UI.Controls;
using Nemesis.UI.Forms;

namespace Nemesis.UI.Example
{
	/// <summary>
	/// Форма документа примера: поля под проверкой и фоновая операция.
	/// </summary>
	public class ExampleDocumentForm : DocumentForm
	{
		private readonly ValidationProvider validationProvider = new ValidationProvider();
		private readonly ModalWorker modalWorker = new ModalWorker();

		public ExampleDocumentForm()
		{
			TitleText = "Пример";

			TextBox name = new TextBox();
			DateInput date = new DateInput();
			TimeInput time = new TimeInput();
			// Fields sit 30 pixels apart (16, 46, 76), and AddField draws each label 3 pixels
			// below the top of its input.
			AddField("Имя", name, 16);
			AddField("Дата", date, 46);
			AddField("Время", time, 76);

			validationProvider.Rules.Add(new ValidationRule(name, ValidationMode.TextRequired) { ErrorMessage = "Введите имя" });
			validationProvider.Rules.Add(new ValidationRule(date, ValidationMode.Native) { ErrorMessage = "Введите дату" });
			validationProvider.Rules.Add(new ValidationRule(time, ValidationMode.Native) { ErrorMessage = "Введите время" });

			Button check = new Button();
			check.Text = "Проверить";
			check.Bounds = new Rectangle(90, 110, 100, 25);
			check.Click += (sender, e) => UIManager.ShowMessage(validationProvider.ValidateAll()
				? "Проверка пройдена." : "Проверка не пройдена: исправьте отмеченные поля.", "Проверка");
			Controls.Add(check);

			Button run = new Button();
			run.Text = "Выполнить";
			run.Bounds = new Rectangle(200, 110, 100, 25);
			run.Click += (sender, e) => modalWorker.RunWorkerAsync(this);
			Controls.Add(run);

			modalWorker.WorkerReportsProgress = true;
			modalWorker.DoWork += (sender, e) =>
			{
				for (int step = 1; step <= 3; step++)
				{
					// Each step reports its text before the one-second sleep, so a full run lasts
					// about three seconds.
					modalWorker.ReportProgress("Шаг " + step + " из 3...");
					Thread.Sleep(1000);
				}
				// This value is what WorkCompleted shows after "Операция завершена: " when Error
				// is null.
				e.Result = "выполнено 3 шага";
			};
			modalWorker.WorkCompleted += (sender, e) => UIManager.ShowMessage(e.Error == null
				? "Операция завершена: " + e.Result + "." : "Ошибка: " + e.Error.Message, "Фоновая операция");
		}

		private void AddField(string caption, Control control, int top)
		{
			Label label = new Label();
			label.Text = caption;
			label.Bounds = new Rectangle(10, top + 3, 75, 20);
			control.Bounds = new Rectangle(90, top, 210, 20);
			Controls.Add(label);
			Controls.Add(control);
		}
	}
}
