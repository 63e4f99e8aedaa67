/*
 * Tests for SearchManager and the older SearchDataManager against a shown form that holds name,
 * date and kind inputs, search and filter buttons, a grid and a status label. The test class's own
 * public methods act as the search delegates or server methods. Find records its thread and
 * arguments and returns the names matching a prefix. Each search runs inside MessageLoop.Run, and
 * the loop form is closed from SearchFinished, or when the grid is enabled again for
 * SearchDataManager, so assertions run after the results are bound. xUnit builds a new instance
 * for each test, so every test starts with fresh controls and a fresh call list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Nemesis.UI.Controls;
using Nemesis.UI.Tools;
using Xunit;

#pragma warning disable 618

namespace Nemesis.UI.Tests
{
    public enum Kind { Person, Firm }

    public class SearchTests : IDisposable
    {
        private readonly Form form = new Form();
        private readonly TextBox name = new TextBox();
        private readonly DateInput from = new DateInput();
        private readonly ComboBox kind = new ComboBox();
        private readonly Button search = new Button(), filter = new Button();
        private readonly DataGridView grid = new DataGridView();
        private readonly Label status = new Label();
        /// <summary>
        /// One entry per Find call, holding the name, date and kind arguments in that order.
        /// </summary>
        private readonly List<object[]> calls = new List<object[]>();
        private int workThread;
        /// <summary>
        /// Set by Run before each loop starts, so the SearchFinished handlers close the loop of the
        /// current search.
        /// </summary>
        private Form loop;

        public SearchTests()
        {
            // The only item maps the display text to Kind.Firm, so selecting index 0 must pass
            // Kind.Firm to the method.
            kind.Items.Add(new SearchDataManager.EnumBindingValue(Kind.Firm, "Фирма"));
            form.Controls.AddRange(new Control[] { name, from, kind, search, filter, grid, status });
            // The form is shown so that its controls are visible and Enabled can be read back as
            // set during and after a search.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private static DataTable Table(params string[] names)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            foreach (string n in names)
                table.Rows.Add(n);
            return table;
        }

        public DataTable Find(string name, DateTime? from, Kind? kind)
        {
            workThread = Thread.CurrentThread.ManagedThreadId;
            calls.Add(new object[] { name, from, kind });
            // With name "An", only Anna and Anton are returned, which gives the two rows the tests
            // expect. A null name returns all three names.
            return Table(new[] { "Anna", "Boris", "Anton" }.Where(n => name == null || n.StartsWith(name)).ToArray());
        }

        public DataTable Fail(string name)
        {
            throw new IOException("нет связи");
        }

        public string NotATable(string name)
        {
            return name;
        }

        private SearchManager Manager(Func<string, DateTime?, Kind?, DataTable> method)
        {
            // The first constructor argument is passed as null throughout these tests. Manager
            // wires the name box to the Name column with StartsWith filtering, and adds the date
            // and kind inputs without a column.
            SearchManager manager = new SearchManager(null, grid, search, filter, status, method);
            manager.SearchParameters.Add("name", name, "Name", SearchParameterFilteringType.StartsWith);
            manager.SearchParameters.Add("from", from);
            manager.SearchParameters.Add("kind", kind);
            manager.SearchFinished += (s, e) => loop.Close();
            return manager;
        }

        private void Run(Action start)
        {
            loop = new Form();
            MessageLoop.Run(loop, start);
        }

        [Fact]
        public void Search_RunsTheDelegateOffTheUIThreadAndBindsTheTable()
        {
            SearchManager manager = Manager(Find);
            name.Text = "An";
            from.Text = "07.03.2026";
            kind.SelectedIndex = 0;
            manager.Start();
            List<string> during = new List<string>();
            manager.SearchStarted += (s, e) =>
            {
                ProgressBar bar = status.Parent.Controls.OfType<ProgressBar>().Single();
                // Records the state once while the search runs. The inputs, grid and search button
                // are disabled, and a marquee progress bar covers the status label's bounds while
                // the label shows the loading text.
                during.Add(string.Join(" ", name.Enabled, grid.Enabled, search.Enabled, bar.Style, bar.Bounds == status.Bounds, status.Text));
            };

            Run(() => search.PerformClick());

            Assert.Equal(new[] { "False False False Marquee True Загрузка данных..." }, during);
            // The date text 07.03.2026 is read day first, giving 7 March 2026.
            Assert.Equal(new object[] { "An", new DateTime(2026, 3, 7), Kind.Firm }, calls.Single());
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, workThread);
            Assert.Equal(2, ((DataTable)grid.DataSource).Rows.Count);
            Assert.Equal("Загружено: 2", status.Text);
            // The progress bar is removed from the status label's parent after the search, and the
            // disabled controls are enabled again.
            Assert.Empty(status.Parent.Controls.OfType<ProgressBar>());
            Assert.True(name.Enabled && grid.Enabled && search.Enabled);
        }

        [Fact]
        public void Search_TakesATimeAndLeavesADisabledCriterionOff()
        {
            TimeInput at = new TimeInput { Text = "09:05" };
            form.Controls.Add(at);
            object[] args = null;
            SearchManager manager = new SearchManager(null, grid, search, filter, status,
                (Func<string, DateTime?, DataTable>)((n, t) => { args = new object[] { n, t }; return Table(); }));
            manager.SearchParameters.Add("n", name);
            manager.SearchParameters.Add("t", at);
            manager.SearchFinished += (s, e) => loop.Close();
            name.Text = "Anna";
            name.Enabled = false;
            manager.Start();

            Run(() => manager.Search());
            // A disabled criterion is passed as null, and the manager leaves it disabled after the
            // search. The time 09:05 arrives as a DateTime whose time of day is 9:05.
            Assert.Null(args[0]);
            Assert.Equal(new TimeSpan(9, 5, 0), ((DateTime)args[1]).TimeOfDay);
            Assert.False(name.Enabled);
            Assert.True(at.Enabled);
        }

        [Fact]
        public void Filter_NarrowsTheViewUnlessAHandlerCancels()
        {
            SearchManager manager = new SearchManager(null, grid, search, filter, status, (Func<string, DataTable>)(name => Find(name, null, null)));
            manager.SearchParameters.Add("name", name, "Name", SearchParameterFilteringType.StartsWith);
            manager.SearchFinished += (s, e) => loop.Close();
            manager.Start();
            name.Text = "A";
            Run(() => manager.Search());
            Assert.Equal("Загружено: 2", status.Text);

            int finished = 0;
            manager.FilterFinished += (s, e) => finished++;
            CancelEventHandler cancel = (s, e) => e.Cancel = true;
            // Cancelling FilterStarting leaves RowFilter empty and the status unchanged, and
            // FilterFinished is not raised.
            manager.FilterStarting += cancel;
            name.Text = "Ant";
            manager.Filter();
            Assert.Equal("", ((DataTable)grid.DataSource).DefaultView.RowFilter);
            Assert.Equal("Загружено: 2", status.Text);
            Assert.Equal(0, finished);

            manager.FilterStarting -= cancel;
            filter.PerformClick();
            // Without the handler, the filter button applies StartsWith on "Ant": one of the two
            // loaded rows is shown, and the status gains a shown count.
            Assert.Equal("Загружено: 2 / Отображено: 1", status.Text);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void Filter_BuildsEachKindOfRowFilter()
        {
            SearchManager manager = new SearchManager(null, grid, null, null, null, (Func<string, DataTable>)(n => null));
            // Each box holds a value with a quote, so the expected filter shows the quote doubled
            // inside each literal.
            TextBox[] boxes = Enumerable.Range(0, 5).Select(i => new TextBox { Text = "O'N" }).ToArray();
            TextBox empty = new TextBox();
            SearchParameterFilteringType[] kinds = { SearchParameterFilteringType.Equal, SearchParameterFilteringType.Like,
                SearchParameterFilteringType.Contains, SearchParameterFilteringType.StartsWith, SearchParameterFilteringType.EndsWith };
            for (int i = 0; i < 5; i++)
                manager.SearchParameters.Add("p" + i, boxes[i], "C" + i, kinds[i]);
            manager.SearchParameters.Add("empty", empty, "C5", SearchParameterFilteringType.Equal);
            // The empty box and the parameter added without a column add no clause.
            manager.SearchParameters.Add("noColumn", new TextBox { Text = "x" });
            DataTable table = new DataTable();
            for (int i = 0; i < 6; i++)
                table.Columns.Add("C" + i);
            grid.DataSource = table;
            manager.Start();

            manager.Filter();
            // Equal gives "=", Like uses the text as typed, Contains wraps it in *, StartsWith
            // appends * and EndsWith prepends it. The clauses are joined with "and" in the order
            // they were added.
            Assert.Equal("C0 = 'O''N' and C1 like 'O''N' and C2 like '*O''N*' and C3 like 'O''N*' and C4 like '*O''N'", table.DefaultView.RowFilter);
        }

        [Fact]
        public void Search_MapsControlValuesAndRefusesWhatItCannotMap()
        {
            SearchManager manager = Manager(Find);
            manager.SearchParameters.Remove("name");
            // The name box is added again with a true flag. The first search, with that box empty,
            // does not reach SearchStarting.
            manager.SearchParameters.Add("name", name, true);
            manager.Start();
            int starting = 0;
            bool go = false;
            manager.SearchStarting += (s, e) => { starting++; e.Cancel = !go; };

            manager.Search();
            name.Text = "A";
            from.Text = "31.02.2026";
            // An impossible date (31 February) also stops the search before SearchStarting is
            // raised.
            manager.Search();
            Assert.Equal(0, starting);
            from.Text = "07.03.2026";
            kind.Items.Add("не значение");
            kind.SelectedIndex = 1;
            go = true;
            // A selected item that is not an EnumBindingValue cannot be mapped to Kind?, so Search
            // throws after SearchStarting is raised (first count).
            Assert.Throws<Exception>(() => manager.Search());
            go = false;
            // Enter released in a criterion box starts a search, here raised and then cancelled,
            // giving the second count.
            Protected.Method<Action<KeyEventArgs>>(name, "OnKeyUp")(new KeyEventArgs(Keys.Enter));
            Assert.Equal(2, starting);

            // After Start, the parameter list and Method are locked. After Stop, the search button
            // does nothing and parameters can be added again.
            Assert.Throws<InvalidOperationException>(() => manager.SearchParameters.Add("other", new TextBox()));
            Assert.Throws<InvalidOperationException>(() => manager.Method = null);
            manager.Stop();
            search.PerformClick();
            Assert.Equal(2, starting);
            manager.SearchParameters.Add("third", new TextBox());
        }

        [Fact]
        public void SearchDataManager_CallsTheServerMethodByOrderAndLogsFailures()
        {
            // The options refuse a method that does not exist and one that does not return a
            // DataTable.
            Assert.Throws<Exception>(() => new SearchDataManager.ServerObjectOptions(this, GetType(), "Missing", new[] { typeof(string) }));
            Assert.Throws<Exception>(() => new SearchDataManager.ServerObjectOptions(this, GetType(), "NotATable", new[] { typeof(string) }));

            SearchDataManager manager = new SearchDataManager(grid, search, status,
                new SearchDataManager.ServerObjectOptions(this, GetType(), "Find", new[] { typeof(string), typeof(DateTime?), typeof(Kind?) }));
            // The numbers place the values in the server method's arguments: 1 for the name, 2 for
            // the date and 3 for the kind. The TimeInput added with 0 does not appear in the
            // recorded call.
            manager.SearchParametersControls.Add(new SearchDataManager.SearchParametersControl(kind, 3));
            manager.SearchParametersControls.Add(new SearchDataManager.SearchParametersControl(name, 1, "Name", SearchDataManager.ControlFilteringTypeEnum.Like));
            manager.SearchParametersControls.Add(new SearchDataManager.SearchParametersControl(from, 2));
            manager.SearchParametersControls.Add(new SearchDataManager.SearchParametersControl(new TimeInput(), 0, "Name", SearchDataManager.ControlFilteringTypeEnum.Equality));
            List<string> states = new List<string>();
            manager.LoadingStateChanged += (s, e) => states.Add(e.LoadingState.ToString());
            grid.EnabledChanged += (s, e) => { if (grid.Enabled) loop.Close(); };
            name.Text = "An";
            kind.SelectedIndex = 0;
            from.Enabled = false;
            manager.Start();

            Run(() => search.PerformClick());
            // The disabled date input is passed as null and stays disabled afterwards.
            Assert.Equal(new object[] { "An", null, Kind.Firm }, calls.Single());
            Assert.Equal("Загружено: 2 записей", status.Text);
            Assert.Equal(new[] { "Loading", "Waiting" }, states);
            Assert.False(from.Enabled);

            name.Text = "Ann";
            manager.Filter();
            // Like in this manager appends * to the typed value. The empty time input adds no
            // clause, so only Anna is left in the view.
            Assert.Equal("Name like 'Ann*'", ((DataTable)grid.DataSource).DefaultView.RowFilter);
            Assert.Single(((DataTable)grid.DataSource).DefaultView);
            manager.Stop();
            // After Stop, clicking search makes no second call.
            search.PerformClick();
            Assert.Single(calls);
        }

        [Fact]
        public void SearchDataManager_LogsAFailedCall()
        {
            SearchDataManager manager = new SearchDataManager(grid, search, status,
                new SearchDataManager.ServerObjectOptions(this, GetType(), "Fail", new[] { typeof(string) }));
            manager.SearchParametersControls.Add(new SearchDataManager.SearchParametersControl(name, 1));
            grid.EnabledChanged += (s, e) => { if (grid.Enabled) loop.Close(); };
            List<string> states = new List<string>();
            manager.LoadingStateChanged += (s, e) => states.Add(e.LoadingState.ToString());
            manager.Start();
            StringWriter log = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            // The listener is removed in finally because Trace.Listeners is shared by the whole
            // process.
            Trace.Listeners.Add(listener);
            try
            {
                Run(() => manager.Search());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            // The failure's message reaches the trace output, the status stays empty, and the
            // loading states still go from Loading back to Waiting.
            Assert.Contains("нет связи", log.ToString());
            Assert.Equal("", status.Text);
            Assert.Equal(new[] { "Loading", "Waiting" }, states);
        }
    }
}
