/*
 * Binds a set of input controls to a delegate that loads data, runs that delegate on a
 * BackgroundWorker and shows its result in a DataGridView. It also offers row filtering over the
 * loaded DataTable. Configuration comes first. Start hooks the buttons and the Enter key and
 * builds validation rules; from then until Stop, most configuration setters and the parameter
 * collection throw. Search matches the delegate's parameter names to search parameters to gather
 * arguments, disables the controls and starts the worker. WorkCompleted binds the result, restores
 * the controls and raises SearchFinished. UpdateStatus keeps the status text and a progress bar in
 * step with the worker's state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Nemesis.UI.Components;
using System.Reflection;
using System.Data;
using System.Text.RegularExpressions;
using Nemesis.UI.Controls;

namespace Nemesis.UI.Tools
{
	public class SearchManager
	{
		/// <summary>
		/// Invoked by reflection. Its parameter names choose which search parameters supply
		/// arguments, and its return value becomes the grid's DataSource.
		/// </summary>
		private Delegate method;

		private Button searchButton;
		private Button filterButton;

		private DataGridView dataGridView;
		private Control statusBar;
		private Control managedControl;

		/// <summary>
		/// Set only at the end of a successful Start and cleared by Stop. It guards the setters,
		/// Search and Filter.
		/// </summary>
		private bool started;

		private ValidationProvider validationProvider;
		private ProgressBar progressBar;

		/// <summary>
		/// Keyed by name without regard to case (see its constructor), so a delegate parameter name
		/// matches a search parameter whatever its casing.
		/// </summary>
		private SearchParameterCollection searchParameters = new SearchParameterCollection();

		/// <summary>
		/// IsBusy on this worker is how UpdateStatus and SuspendControls tell whether a search is
		/// running.
		/// </summary>
		private BackgroundWorker backgroundWorker = new BackgroundWorker();

		/// <summary>
		/// Whether each parameter control was enabled when the running search disabled it.
		/// </summary>
		private Dictionary<Control, bool> enabledBeforeSearch = new Dictionary<Control, bool>();

		/// <summary>
		/// Every constructor passes through here, so the collection and worker handlers are
		/// attached once per instance.
		/// </summary>
		public SearchManager()
		{
			searchParameters.Changed += OnSearchParametersChange;

			backgroundWorker.RunWorkerCompleted += WorkCompleted;
			backgroundWorker.DoWork += DoWork;
		}
		
		public SearchManager(Control managedControl, DataGridView dataGridView, Button searchButton, Button filterButton, Control statusBar, Delegate method)
			: this()
		{
			this.managedControl = managedControl;
			this.dataGridView = dataGridView;
			this.searchButton = searchButton;
			this.filterButton = filterButton;
			this.statusBar = statusBar;
			this.method = method;
		}

		public SearchParameterCollection SearchParameters
		{
			get { return searchParameters; }
		}

		public Delegate Method
		{
			get { return method; }
			set
			{
				EnsureNotStarted();
				method = value;
			}
		}

		public Button SearchButton
		{
			get { return searchButton; }
			set 
			{
				EnsureNotStarted();
				searchButton = value; 
			}
		}

		public Button FilterButton
		{
			get { return filterButton; }
			set
			{
				EnsureNotStarted();
				filterButton = value;
			}
		}

		public DataGridView DataGridView
		{
			get { return dataGridView; }
			set
			{
				EnsureNotStarted();
				dataGridView = value;
			}
		}

		public Control StatusBar
		{
			get { return statusBar; }
			set 
			{
				EnsureNotStarted();
				statusBar = value;
			}
		}

		/// <summary>
		/// Unlike the other settings it has no EnsureNotStarted check. SuspendControls reads it on
		/// each search.
		/// </summary>
		public Control ManagedControl
		{
			get { return managedControl; }
			set { managedControl = value; }
		}

		public event CancelEventHandler SearchStarting;

		public event CancelEventHandler FilterStarting;

		public event EventHandler SearchStarted;

		public event EventHandler SearchFinished;

		public event EventHandler FilterFinished;

		public void Start()
		{
			CheckBeforeStart();

			try
			{
                if (searchButton != null)
				    searchButton.Click += OnSearchButtonClick;
                if (filterButton != null)
				    filterButton.Click += OnFilterButtonClick;

				foreach(SearchParameter param in searchParameters)
                    param.Control.KeyUp += OnKeyUp;

				// A new provider is built on each Start. A parameter whose control is none of the
				// types below gets no rule.
				validationProvider = new ValidationProvider();
				foreach(SearchParameter param in searchParameters)
				{
					Control control = param.Control;
					// Date and time inputs are tested first, so they get Native mode even if they
					// would also match a later branch.
					if(control is DateInput || control is TimeInput)
					{
						validationProvider.Rules.Add(new ValidationRule(control, ValidationMode.Native));
					}
					else if(control is TextBox || control is MaskedTextBox)
					{
						if (param.IsObligatory)
						{
							validationProvider.Rules.Add(new ValidationRule(control, ValidationMode.TextRequired));
						}
						else
						{
							validationProvider.Rules.Add(new ValidationRule(control, ValidationMode.None));
						}
					}
					else if(control is ComboBox)
					{
						if (param.IsObligatory)
						{
							validationProvider.Rules.Add(new ValidationRule(control, ValidationMode.SelectedItemRequired));
						}
						else
						{
							validationProvider.Rules.Add(new ValidationRule(control, ValidationMode.SelectedItem));
						}
					}
				}
				
				UpdateStatus();

				started = true;
			}
			catch
			{
				// Unhooks whatever was hooked before the failure. started is still false, because
				// it is set only after every step succeeds.
				Stop();
				throw;
			}
		}

		public void Stop()
		{
			// Removing a handler that is not attached has no effect, so Stop can run after a
			// failed Start or more than once.
			if (searchButton != null)
				searchButton.Click -= OnSearchButtonClick;
			if (filterButton != null)
				filterButton.Click -= OnFilterButtonClick;

			foreach (SearchParameter param in searchParameters)
                param.Control.KeyUp -= OnKeyUp;

			started = false;
		}

		public void Search()
		{
			EnsureStarted();

			// A failed validation ends the search quietly, before any event is raised or the grid
			// changes.
			if (validationProvider != null && !validationProvider.ValidateAll()) return;

			if (SearchStarting != null)
			{
				CancelEventArgs e = new CancelEventArgs();
				SearchStarting(this, e);
				if (e.Cancel) return;
			}

			// With the source cleared, the following UpdateStatus shows empty status text.
			dataGridView.DataSource = null;
			UpdateStatus();

			// Arguments are placed by parameter position. A delegate parameter with no search
			// parameter of the same name stays null in the array.
			ParameterInfo[] parameters = method.Method.GetParameters();
			object[] parameterValues = new object[parameters.Length];
			foreach (ParameterInfo pi in parameters)
			{
				if (searchParameters.Contains(pi.Name))
				{
					parameterValues[pi.Position] = GetValueFromControl(pi, searchParameters[pi.Name].Control);
				}
			}

			// Disabling must follow argument gathering, since GetValueFromControl returns null for
			// a disabled control. Done earlier, every argument would be null.
			SuspendControls(true);
			backgroundWorker.RunWorkerAsync(parameterValues);

			// IsBusy is now true, so this call puts the marquee progress bar in place.
			UpdateStatus();

			if (SearchStarted != null)
				SearchStarted(this, new EventArgs());
		}


		public void Filter()
		{
			EnsureStarted();

			if (validationProvider != null && !validationProvider.ValidateAll()) return;

			if (FilterStarting != null)
			{
				// As with SearchStarting, a handler's Cancel stops the filtering.
				CancelEventArgs e = new CancelEventArgs();
				FilterStarting(this, e);
				if (e.Cancel) return;
			}

			// Each parameter with a column name and a non-empty control adds one condition, joined
			// by "and". For example, column Name with Contains and typed text O'Br*en gives Name
			// like '*O''Br[*]en*'.
			string filter = "";

			foreach (SearchParameter sp in searchParameters)
			{
				Control c = sp.Control;

				if (sp.ColumnName == null || !ContainsValue(c))
					continue;
				if (filter.Length > 0)
					filter += " and ";

				// Quotes are doubled so that a typed ' stays inside the string literal of the
				// filter expression.
				string value = c.Text.Replace("'", "''");
				// Where the filter adds its own wildcards, typed brackets, asterisks and percent
				// signs are bracketed so they match as written: a*b becomes a[*]b.
				string pattern = Regex.Replace(value, @"[\[\]*%]", "[$0]");

				switch (sp.FilteringType)
				{
					// Equal and Like use the text without bracketing, so Like keeps any wildcards
					// the user typed.
					case SearchParameterFilteringType.Equal:
						filter += sp.ColumnName + " = '" + value + "'";
						break;
					case SearchParameterFilteringType.Like:
						filter += sp.ColumnName + " like '" + value + "'";
						break;
					case SearchParameterFilteringType.Contains:
						filter += sp.ColumnName + " like '*" + pattern + "*'";
						break;
					case SearchParameterFilteringType.StartsWith:
						filter += sp.ColumnName + " like '" + pattern + "*'";
						break;
					case SearchParameterFilteringType.EndsWith:
						filter += sp.ColumnName + " like '*" + pattern + "'";
						break;
				}
			}

			// With no data loaded, the filter is built but not applied; FilterFinished is raised
			// either way. The cast needs the search result to be a DataTable, and an empty filter
			// string removes any earlier RowFilter.
			if (dataGridView.DataSource != null)
			{
				((DataTable)dataGridView.DataSource).DefaultView.RowFilter = filter;
				UpdateStatus();
			}

			if (FilterFinished != null)
			{
				FilterFinished(this, new EventArgs());
			}
		}

		private void DoWork(object sender, DoWorkEventArgs e)
		{
			// Runs on a worker thread. An exception thrown by the delegate is caught by the worker
			// and passed on to WorkCompleted.
			e.Result = method.DynamicInvoke((object[])e.Argument);
		}

		private void WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			try
			{
				// Reading Result rethrows if the delegate failed. The finally block still updates
				// the status, re-enables the controls and raises SearchFinished before that
				// exception propagates.
				dataGridView.DataSource = e.Result;
			}
			finally
			{
				UpdateStatus();

				SuspendControls(false);

				if (SearchFinished != null)
					SearchFinished(this, new EventArgs());
			}
		}

		private void OnSearchParametersChange(object sender, EventArgs e)
		{
			// Any add, remove, replace or clear of parameters while the manager is started throws
			// here, out of the collection call that made the change.
			EnsureNotStarted();
		}

		private void OnSearchButtonClick(object sender, EventArgs e)
		{
			Search();
		}

		private void OnFilterButtonClick(object sender, EventArgs e)
		{
			Filter();
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// KeyData includes modifier keys, so only Enter without Shift, Ctrl or Alt starts a
			// search.
			if (e.KeyData == Keys.Enter)
			{
				Search();
			}
		}

		private void EnsureNotStarted()
		{
			if (started)
			{
				throw new InvalidOperationException("Нельзя менять параметры SearchManager-а, когда он включен.");
			}
		}

		private void EnsureStarted()
		{
			if (!started)
				throw new InvalidOperationException("Менеджер не запущен.");
		}

		private void CheckBeforeStart()
		{
			if (started)
				throw new InvalidOperationException("Менеджер поиска данных уже запущен.");

			if (method == null)
				throw new InvalidOperationException("Не указана серверная функция.");
		}

		private void SuspendControls(bool suspend)
		{
			bool enabled = !suspend;

			dataGridView.Enabled = enabled;

			if (searchButton != null) searchButton.Enabled = enabled;
			if (filterButton != null) filterButton.Enabled = enabled;

			// A parameter control that was disabled before the search stays disabled after it.
			foreach (SearchParameter sp in searchParameters)
			{
				// States are recorded only on the suspending call. That call runs before
				// RunWorkerAsync while IsBusy is still false, and the restoring call reads the
				// states back.
				if (suspend && !backgroundWorker.IsBusy) enabledBeforeSearch[sp.Control] = sp.Control.Enabled;
				sp.Control.Enabled = enabled && enabledBeforeSearch[sp.Control];
			}

			if (managedControl != null) managedControl.Enabled = enabled;
		}

		private bool ContainsValue(Control control)
		{
			// Decides whether a parameter adds a condition in Filter. Whitespace-only text counts
			// as empty, and a control of any other type never adds a condition.
			if (control is TextBox) return control.Text.Trim().Length > 0;
			if (control is DateInput) return !((DateInput)control).IsEmpty;
			if (control is TimeInput) return !((TimeInput)control).IsEmpty;
			if (control is ComboBox) return control.Text.Trim().Length > 0;
			if (control is MaskedTextBox) return control.Text.Trim().Length > 0;
			return false;
		}

		private void UpdateStatus()
		{
			if (statusBar != null)
			{
				// Only a DataTable source yields row counts; any other source leaves the text
				// empty.
				DataTable dt = dataGridView.DataSource as DataTable;
				if (backgroundWorker.IsBusy)
				{
					statusBar.Text = "Загрузка данных...";
					
					// A new marquee bar is created each time this runs while busy. The next idle
					// call removes and disposes it.
					progressBar = new ProgressBar();
					progressBar.Style = ProgressBarStyle.Marquee;
					progressBar.Bounds = statusBar.Bounds;
					progressBar.Anchor = statusBar.Anchor;
					progressBar.Dock = statusBar.Dock;

					statusBar.Parent.SuspendLayout();

					Control.ControlCollection cc = statusBar.Parent.Controls;
					cc.Add(progressBar);
					// The bar goes right after the status bar in z-order. A docked status bar
					// stays visible alongside it, while an undocked one is hidden so the bar shows
					// in its place.
					cc.SetChildIndex(progressBar, cc.IndexOf(statusBar) + 1);
					statusBar.Visible = (statusBar.Dock != DockStyle.None);

					statusBar.Parent.ResumeLayout();
				}
				else
				{
					if (progressBar != null)
					{
						statusBar.Parent.Controls.Remove(progressBar);
						progressBar.Dispose();
						statusBar.Visible = true;
						progressBar = null;
					}

					if (dt == null)
					{
						statusBar.Text = string.Empty;
					}
					else
					{
						int rowCount = dt.Rows.Count;
						int rowViewCount = dt.DefaultView.Count;
						// The counts differ only when a RowFilter hides rows. For example, 120
						// loaded with 15 shown displays both numbers, while 120 and 120 displays
						// one.
						if (rowViewCount == rowCount)
						{
							statusBar.Text = "Загружено: " + rowCount;
						}
						else
						{
							statusBar.Text = "Загружено: " + rowCount + " / Отображено: " + rowViewCount;
						}

					}
				}
			}
		}

		private object GetValueFromControl(ParameterInfo pi, Control control)
		{
			// A missing, hidden or disabled control gives null, so that argument reaches the
			// delegate as null.
			if (control == null || !control.Enabled || !control.Visible)
			{
				return null;
			}
			else if (control is TextBox)
			{
				if (pi.ParameterType == typeof(string))
				{
					if (control.Text.Trim().Length > 0)
					{
						return control.Text;
					}
					else
					{
						return null;
					}
				}
				else
				{
					throw new Exception("Несоответствие контрола и типа запрашиваемого значения - " + pi.ParameterType);
				}
			}
			else if(control is ComboBox)
			{
				if (pi.ParameterType == typeof(string))
				{
					if (control.Text.Trim().Length > 0)
					{
						return control.Text;
					}
					else
					{
						return null;
					}
				}
				else
				{
					object value = ((ComboBox)control).SelectedItem;
					// Nullable.GetUnderlyingType returns null for a non-nullable type. So only a
					// nullable enum parameter takes the EnumBindingValue path, and a plain enum or
					// any other type gets SelectedItem as is.
					Type enumType = Nullable.GetUnderlyingType(pi.ParameterType);
					if(enumType != null && enumType.IsEnum)
					{
						if (value is SearchDataManager.EnumBindingValue)
						{
							return ((SearchDataManager.EnumBindingValue)value).Value;
						}
						else if (value == null)
						{
							throw new Exception("В комбобоксе не выбрано значение.");
						}
						else
						{
							throw new Exception("Используйте структуру SearchDataManager.EnumBindingValue для задания значений комбобокса.");
						}
					}
					else
					{
						return value;
					}
				}
			}
			else if (control is DateInput)
			{
				DateInput di = (DateInput)control;
				// Only DateTime? is accepted. An input that is not valid gives null rather than an
				// error.
				if (pi.ParameterType == typeof(DateTime?))
				{
					if (di.IsValid)
					{
						return di.Value;
					}
					else
					{
						return null;
					}
				}
				else
				{
					throw new Exception("DateInput может быть только DateTime?");
				}
			}
			else if (control is TimeInput && pi.ParameterType == typeof(DateTime?))
			{
				// A TimeInput gives its time as DateTime? (null while not valid); for a string
				// parameter it is read as any MaskedTextBox below.
				TimeInput ti = (TimeInput)control;
				if (ti.IsValid)
				{
					return ti.Value;
				}
				else
				{
					return null;
				}
			}
			else if (control is MaskedTextBox)
			{
				if (pi.ParameterType == typeof(string))
				{
					if (control.Text.Trim().Length > 0)
					{
						return control.Text;
					}
					else
					{
						return null;
					}
				}
				else
				{
					throw new Exception("MaskedTextBox может выдавать только строку.");
				}
			}
			else
			{
				throw new Exception("Не поддерживаемый тип контрола: " + control.GetType().FullName);
			}
		}
	}
}
