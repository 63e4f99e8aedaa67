using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Data;

using Nemesis.Diagnostics;
using Nemesis.UI.Controls;

namespace Nemesis.UI.Tools
{
    /// <summary>
    /// Предоставляет настройки для типовой функциональности пользовательского интерфейса поиска и фильтрации
    /// </summary>
	[Obsolete("Наауй! Используйте SearchManager.")]
    public class SearchDataManager
    {
        /// <summary>
        /// Определяет настройки для кнопки или контрола, по которому будет запущен поиск
        /// </summary>
        public class SearchParametersControl
        {
            private Control control;
            /// <summary>
            /// Контрол параметра в DataGridView для поиска с помощью серверной процедуры 
            /// </summary>
            public Control Control
            {
                get { return control; }
                set { control = value; }
            }

            /// <summary>
            /// Search treats 0 as "not a server parameter" and writes order N into argument slot
            /// N-1, so server parameters count from 1. CheckAvailability requires as many non-zero
            /// orders as the method has parameters.
            /// </summary>
            private int methodParametrOrder;
            /// <summary>
            /// Порядковый номер параметра (нумерация начинается с 0)
            /// </summary>
            public int MethodParametrOrder
            {
                get { return methodParametrOrder; }
                set { methodParametrOrder = value; }
            }

            /// <summary>
            /// Null leaves the control out of Filter; the constructors taking a column name reject
            /// null, and the others never set it.
            /// </summary>
            private string dtColumnName;
            /// <summary>
            /// Название колонки в DataTable, которое используется для фильтрации
            /// </summary>
            public string DTColumnName
            {
                get { return dtColumnName; }
                set { dtColumnName = value; }
            }

            private ControlFilteringTypeEnum filteringType;
            /// <summary>
            /// Тип фильтрации
            /// </summary>
            public ControlFilteringTypeEnum FilteringType
            {
                get { return filteringType; }
                set { filteringType = value; }
            }

            /// <summary>
            /// Read-only after construction. Start builds validation only for obligatory TextBox,
            /// ComboBox, DateInput and MaskedTextBox controls.
            /// </summary>
            private bool isObligatory;
            /// <summary>
            /// Указывает, является ли параметр обязательным
            /// </summary>
            /// <remarks>Параметр не действует, если контрол не является производным от класса TextBox</remarks>
            public bool IsObligatory
            {
                get { return isObligatory; }
            }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="control">Контрол параметра в DataGridView для поиска с помощью серверной процедуры</param>
            /// <param name="methodParametrOrder">Порядковый номер параметра (нумерация начинается с 0)</param>
            public SearchParametersControl(Control control, int methodParametrOrder)
            {
                if (control == null) { throw new Exception("control не может быть null"); }
                this.control = control;
                this.methodParametrOrder = methodParametrOrder;
                this.isObligatory = false;
            }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="control">Контрол параметра в DataGridView для поиска с помощью серверной процедуры</param>
            /// <param name="methodParametrOrder">Порядковый номер параметра (нумерация начинается с 0)</param>
            /// <param name="isObligatory">Указывает, является ли параметр обязательным</param>
            public SearchParametersControl(Control control, int methodParametrOrder, bool isObligatory)
            {
                if (control == null) { throw new Exception("control не может быть null"); }
                this.control = control;
                this.methodParametrOrder = methodParametrOrder;
                this.isObligatory = isObligatory;
            }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="control">Контрол параметра в DataGridView для поиска с помощью серверной процедуры</param>
            /// <param name="methodParametrOrder">Порядковый номер параметра (нумерация начинается с 0)</param>
            /// <param name="dtColumnName">Название колонки в DataTable, которое используется для фильтрации</param>
            /// <param name="filteringType">Тип фильтрации</param>
            public SearchParametersControl(Control control, int methodParametrOrder, string dtColumnName, ControlFilteringTypeEnum filteringType)
            {
                // The column name is checked before the control, so when both are null the message
                // names dtColumnName. An empty string passes.
                if (dtColumnName == null) { throw new Exception("dtColumnName не может быть null"); }
                this.dtColumnName = dtColumnName;
                this.filteringType = filteringType;
                if (control == null) { throw new Exception("control не может быть null"); }
                this.control = control;
                this.methodParametrOrder = methodParametrOrder;
                this.isObligatory = false;
            }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="control">Контрол параметра в DataGridView для поиска с помощью серверной процедуры</param>
            /// <param name="methodParametrOrder">Порядковый номер параметра (нумерация начинается с 0)</param>
            /// <param name="dtColumnName">Название колонки в DataTable, которое используется для фильтрации</param>
            /// <param name="filteringType">Тип фильтрации</param>
            /// <param name="isObligatory">Указывает, является ли параметр обязательным</param>
            public SearchParametersControl(Control control, int methodParametrOrder, string dtColumnName, ControlFilteringTypeEnum filteringType, bool isObligatory)
            {
                if (dtColumnName == null) { throw new Exception("dtColumnName не может быть null"); }
                this.dtColumnName = dtColumnName;
                this.filteringType = filteringType;
                if (control == null) { throw new Exception("control не может быть null"); }
                this.control = control;
                this.methodParametrOrder = methodParametrOrder;
                this.isObligatory = isObligatory;
            }
        }

        /// <summary>
        /// Значение и название для элемента справичника для Enum
        /// </summary>
        public struct EnumBindingValue
        {
            /// <summary>
            /// Значение элемент, которое будет передано в серверную процедуру
            /// </summary>
            public readonly Object Value;
            /// <summary>
            /// Название элемента, которое будет выведено на контрол
            /// </summary>
            public readonly String Title;

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="value">Значение элемента, которое будет передано в серверную процедуру</param>
            /// <param name="title">Название элемента, которое будет выведено на контрол</param>
            public EnumBindingValue(Object value, String title)
            {
                this.Value = value;
                this.Title = title;
            }

            /// <summary>
            /// Преобразует элемент структуры в строку
            /// </summary>
            public override string ToString()
            {
                // ComboBox shows items through ToString, so a null Title shows as an empty entry.
                if (this.Title != null)
                {
                    return (this.Title);
                }
                return ("");
            }

            /// <summary>
            /// возвращает пустое значение
            /// </summary>
            public static EnumBindingValue Empty
            {
                // Value is null: when selected for a nullable enum parameter, Search passes null
                // to the server method. Same fields as default(EnumBindingValue).
                get
                {
                    return (new EnumBindingValue(null, null));
                }
            }
        }

        /// <summary>
        /// Определяет настройки для серверной процедуры
        /// </summary>
        public class ServerObjectOptions
        {
            private Object serverObject;
            /// <summary>
            /// Объект, который выполняет серверную процедуру
            /// </summary>
            public Object ServerObject
            {
                get { return serverObject; }
                set { serverObject = value; }
            }

            private Type serverObjectType;
            /// <summary>
            /// Тип объекта, который выполняет серверную процедуру
            /// </summary>
            public Type ServerObjectType
            {
                get { return serverObjectType; }
                set { serverObjectType = value; }
            }

            private string methodName;
            /// <summary>
            /// Название метода серверного объекта
            /// </summary>
            public string MethodName
            {
                get { return methodName; }
                set { methodName = value; }
            }

            private Type[] signature;
            /// <summary>
            /// Сигнатура метода серверного объекта
            /// </summary>
            public Type[] Signature
            {
                get { return signature; }
                set { signature = value; }
            }

            private MethodInfo methodInfo;
            /// <summary>
            /// Информация о методе серверного объекта
            /// </summary>
            public MethodInfo MethodInfo
            {
                get { return methodInfo; }
            }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="serverObject">Объект, который выполняет серверную процедуру</param>
            /// <param name="serverObjectType">Тип объекта, который выполняет серверную процедуру</param>
            /// <param name="methodName">Название метода серверного объекта</param>
            /// <param name="signature">Сигнатура метода серверного объекта</param>
            public ServerObjectOptions(Object serverObject, Type serverObjectType, string methodName, Type[] signature)
            {
                if (serverObject == null) { throw new Exception("serverObject не может быть null"); }
                this.serverObject = serverObject;

                if (serverObjectType == null) { throw new Exception("serverObjectType не может быть null"); }
                this.serverObjectType = serverObjectType;
                
                if (methodName == null) { throw new Exception("methodName не может быть null"); }
                this.methodName = methodName;
                
                if (signature == null) { throw new Exception("signature не может быть null"); }
                this.signature = signature;

                // GetMethod with a Type[] matches a public method whose parameter types equal the
                // signature exactly. The return type must be exactly DataTable, because results
                // are cast to DataTable and bound to the grid.
                methodInfo = serverObjectType.GetMethod(methodName, signature);
                if (methodInfo == null) { throw new Exception("В серверном объекте отсутствует метод: " + methodName); }
                if (methodInfo.ReturnType != typeof(DataTable)) { throw new Exception("Серверная процедура должна возвращать объект типа DataTable"); }
            }
        }

        /// <summary>
        /// Состояние в процессе вызова серверного метода
        /// </summary>
        public enum LoadingStateEnum
        {
            /// <summary>
            /// Состояние в процессе ожидания вызова метода
            /// </summary>
            Waiting,
            /// <summary>
            /// Состояние в процессе вызова метода
            /// </summary>
            Loading
        }

        /// <summary>
        /// Определяет тип фильтрации
        /// </summary>
        public enum ControlFilteringTypeEnum
        {
            /// <summary>
            /// Строгое равенство
            /// </summary>
            Equality,
            /// <summary>
            /// Первое слова должны полностью совпадать
            /// </summary>
            Like,
            /// <summary>
            /// Любое вхождение символов 
            /// </summary>
            AnyPosition
        }

        /// <summary>
        /// Параметры состояния процесса загрузки
        /// </summary>
        public class LoadingStateChangedArgs
        {
            /// <summary>
            /// The parameterless constructor leaves LoadingState at Waiting, the enum's zero value.
            /// </summary>
            private LoadingStateEnum loadingState;
            /// <summary>
            /// Состояние в процессе вызова серверного метода
            /// </summary>
            public LoadingStateEnum LoadingState
            {
                get { return loadingState; }
                set { loadingState = value; }
            }

            /// <summary>
            /// Конструктор
            /// </summary>
            public LoadingStateChangedArgs()
            { }

            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="loadingState">Состояние в процессе вызова серверного метода</param>
            public LoadingStateChangedArgs(LoadingStateEnum loadingState)
            {
                this.loadingState = loadingState;
            }
        }

        /// <summary>
        /// Метод-обработчик события
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Параметры состояния процесса загрузки</param>
        public delegate void LoadingStateChangedDelegate(Object sender, LoadingStateChangedArgs e);
        /// <summary>
        /// Вызывается, когда состояние процесса загрузки изменяется
        /// </summary>
        public event LoadingStateChangedDelegate LoadingStateChanged;


        /// <summary>
        /// Replacing the collection after Start leaves KeyUp handlers on the old controls; Stop
        /// detaches only from the current collection.
        /// </summary>
        private Collection<SearchParametersControl> searchParametersControls;
        /// <summary>
        /// Коллекция контролов, управляющих выборкой информации из БД
        /// </summary>
        public Collection<SearchParametersControl> SearchParametersControls
        {
            get { return searchParametersControls; }
            set { searchParametersControls = value; }
        }

        private ServerObjectOptions serverObjectMethodOptions;
        /// <summary>
        /// Методы серверного объекта
        /// </summary>
        public ServerObjectOptions ServerObjectMethodOptions
        {
            get { return serverObjectMethodOptions; }
            set { serverObjectMethodOptions = value; }
        }

        /// <summary>
        /// Created once in the constructor so that Stop and the button setters can detach the same
        /// delegate instances.
        /// </summary>
        private EventHandler startSearchButtonEventHandler;
        private EventHandler startFilterButtonEventHandler;
        private KeyEventHandler keyUpEventHandler;

        private Button startSearchButton;
        /// <summary>
        /// Кнопка, по нажатию которой будет запущен процесс выборки информации из БД с заданными параметрами
        /// </summary>
        public Button StartSearchButton
        {
            get { return startSearchButton; }
            set
            {
                // Detaches only when the button is cleared to null; a newly set button gets its
                // handler at the next Start.
                if (startSearchButton != null & value == null) { startSearchButton.Click -= startSearchButtonEventHandler; }
                startSearchButton = value;
            }
        }

        private Button filterButton;
        /// <summary>
        /// Кнопка, по нажатию которой будет выполняться процедура фильтрации имеющейся информации, выбранной из БД
        /// </summary>
        public Button FilterButton
        {
            get { return filterButton; }
            set
            {
                if (filterButton != null & value == null) { filterButton.Click -= startFilterButtonEventHandler; }
                filterButton = value;
            }
        }

        /// <summary>
        /// Required: SuspendControls and Filter dereference it, and Filter expects its DataSource
        /// to be the DataTable set after a search.
        /// </summary>
        private DataGridView dgv;
        /// <summary>
        /// DataGridView для отображения информации
        /// </summary>
        public DataGridView DGV
        {
            get { return dgv; }
            set { dgv = value; }
        }
                
        private Label statusBar;
        /// <summary>
        /// Метка, в которой выводится количество выбранных записей или процесс загрузки данных
        /// </summary>
        public Label StatusBar
        {
            get { return statusBar; }
            set { statusBar = value; }
        }

        /// <summary>
        /// Null when no parameter is obligatory; Search then skips validation.
        /// </summary>
        private ValidateManager validateManager = null;

        /// <summary>
        /// Конструктор
        /// </summary>
        public SearchDataManager()
        {
            this.startSearchButtonEventHandler = new EventHandler(startSearchButton_Click);
            this.startFilterButtonEventHandler = new EventHandler(startFilterButton_Click);
            this.keyUpEventHandler = new KeyEventHandler(control_KeyUp);

            this.searchParametersControls = new Collection<SearchParametersControl>();

            // RunWorkerCompleted is raised on the thread that called RunWorkerAsync when it has a
            // WinForms synchronization context; Search starts from UI events, so the completion
            // handler can touch controls.
            this.bgw = new BackgroundWorker();
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
            bgw.DoWork += new DoWorkEventHandler(bgw_DoWork);
        }

        /// <summary>
        /// Конструктор 
        /// </summary>
        /// <param name="searchParametersControls">Коллекция контролов, управляющих выборкой информации из БД</param>
        /// <param name="dgv">DataGridView для отображения информации</param>
        /// <param name="startSearchButton">Кнопка, по нажатию которой будет запущен процесс выборки информации из БД с заданными параметрами</param>
        /// <param name="statusBar">Метка, в которой выводится количество выбранных записей или процесс загрузки данных</param>
        /// <param name="serverObjectMethodOptions">Методы серверного объекта</param>
        public SearchDataManager(Collection<SearchParametersControl> searchParametersControls,
            DataGridView dgv, Button startSearchButton, Label statusBar, ServerObjectOptions serverObjectMethodOptions)
            : this()
        {
            // The given collection is kept by reference, so later changes to it are seen by Start,
            // Search and Filter.
            this.searchParametersControls = searchParametersControls;
            this.startSearchButton = startSearchButton;
            this.statusBar = statusBar;
            this.serverObjectMethodOptions = serverObjectMethodOptions;
            this.dgv = dgv;
        }

        /// <summary>
        /// Конструктор 
        /// </summary>
        /// <param name="dgv">DataGridView для отображения информации</param>
        /// <param name="startSearchButton">Кнопка, по нажатию которой будет запущен процесс выборки информации из БД с заданными параметрами</param>
        /// <param name="statusBar">Метка, в которой выводится количество выбранных записей или процесс загрузки данных</param>
        /// <param name="serverObjectMethodOptions">Методы серверного объекта</param>
        public SearchDataManager(DataGridView dgv, Button startSearchButton, Label statusBar, ServerObjectOptions serverObjectMethodOptions)
            : this()
        {
            // Keeps the empty collection from this(); controls are added through
            // SearchParametersControls before Start.
            this.startSearchButton = startSearchButton;
            this.statusBar = statusBar;
            this.serverObjectMethodOptions = serverObjectMethodOptions;
            this.dgv = dgv;
        }

        private BackgroundWorker bgw;

        /// <summary>
        /// Whether each parameter control was enabled when the running search disabled it.
        /// </summary>
        private Dictionary<Control, bool> enabledBeforeSearch = new Dictionary<Control, bool>();

        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and must not touch controls. e.Argument is the array built
            // by Search, one slot per signature entry; an exception from the server method arrives
            // wrapped in TargetInvocationException as e.Error.
            e.Result = serverObjectMethodOptions.MethodInfo.Invoke(serverObjectMethodOptions.ServerObject, (Object[])e.Argument);
        }

        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the error is logged and the status cleared; the grid keeps its previous
            // rows.
            if (e.Error != null)
            {
				Logger.Error("SearchDataManager::", e.Error);
                if (statusBar != null) { statusBar.Text = ""; }
            }
            else
            {
                // The cast below relies on ServerObjectOptions having required a DataTable return
                // type.
                dgv.DataSource = e.Result;
                if (statusBar != null) { statusBar.Text = "Загружено: " + ((DataTable)e.Result).Rows.Count.ToString() + " записей"; }
            }
            // Controls are re-enabled before listeners are told Waiting.
            SuspendControls(true);
            if (LoadingStateChanged != null && LoadingStateChanged.GetInvocationList().Length > 0)
            { LoadingStateChanged(this, new LoadingStateChangedArgs(LoadingStateEnum.Waiting)); }
        }

        private void startSearchButton_Click(object sender, EventArgs e)
        {
            Search();
        }

        private void startFilterButton_Click(object sender, EventArgs e)
        {
            Filter();
        }

        private void control_KeyUp(object sender, KeyEventArgs e)
        {
            // Only a bare Enter triggers a search; KeyData includes modifiers, so Ctrl+Enter or
            // Shift+Enter does not.
            if (e.KeyData == Keys.Enter) Search();
        }

        /// <summary>
        /// Запускает настроенный механизм пользовательского интерфейса
        /// </summary>
        public void Start()
        {
            // Throws before any handler is attached if setup is incomplete, so a failed Start
            // leaves nothing to undo.
            CheckAvailability();

            // Each call adds the handlers again, so calling Start twice without Stop runs Search
            // twice per click.
            if (startSearchButton != null) { startSearchButton.Click += startSearchButtonEventHandler; }
            if (filterButton != null) { filterButton.Click += startFilterButtonEventHandler; }

            foreach (SearchParametersControl spc in searchParametersControls)
            {
                spc.Control.KeyUp += keyUpEventHandler;
            }

            bool isMainControlsFind = false;
            validateManager = new ValidateManager();
            foreach (SearchParametersControl spc in searchParametersControls)
            {
                if ((spc.Control is TextBox || spc.Control is ComboBox ||
                    spc.Control is DateInput || spc.Control is MaskedTextBox) && spc.IsObligatory)
                { validateManager.Add(new Item(spc.Control)); }
                // Set for any obligatory control, even of another type, so validation can be
                // started with no items.
                isMainControlsFind |= spc.IsObligatory;
            }
            if (!isMainControlsFind) { validateManager = null; }
            else { validateManager.Start(); }
        }

        /// <summary>
        /// Останавливает работу пользовательского интерфейса
        /// </summary>
        public void Stop()
        {
            if (startSearchButton != null) { startSearchButton.Click -= startSearchButtonEventHandler; }
            if (filterButton != null) { filterButton.Click -= startFilterButtonEventHandler; }

            foreach (SearchParametersControl spc in searchParametersControls)
            {
                spc.Control.KeyUp -= keyUpEventHandler;
            }
        }

        /// <summary>
        /// Запускает процесс выборки информации из БД с заданными параметрами (серверный вызов)
        /// </summary>
        public void Search()
        {
            if (validateManager != null && !validateManager.ValidateAll()) { return; }
            // Slots not filled by a control stay null. Example: a signature (String, DateTime?)
            // takes two controls with orders 1 and 2, filling slots 0 and 1.
            Object[] queryArgument = new Object[serverObjectMethodOptions.Signature.Length];

            foreach (SearchParametersControl spc in searchParametersControls)
            {
                // Order 0 marks a control used only for filtering or Enter handling; it is not
                // passed to the server.
                if (spc.MethodParametrOrder != 0)
                {
				    if ((spc.Control is TextBox))
				    {
						// A disabled field means "no condition": null is passed and the remaining
						// type checks are skipped.
						if (!spc.Control.Enabled)
						{
							queryArgument[spc.MethodParametrOrder - 1] = null;
							continue;
						}
					    if (serverObjectMethodOptions.Signature[spc.MethodParametrOrder - 1] == typeof(String))
						{
							// Whitespace-only text becomes null, but other text is passed
							// untrimmed: "  ab " stays "  ab ".
							if (spc.Control.Text.Trim().Length > 0) queryArgument[spc.MethodParametrOrder - 1] = spc.Control.Text;
							else queryArgument[spc.MethodParametrOrder - 1] = null;
						}
						else throw new Exception("Несоответствие контрола и типа запрашиваемого значения -  " + serverObjectMethodOptions.Signature[spc.MethodParametrOrder - 1].ToString());
					}

					if ((spc.Control is ComboBox))
					{
						// For a String parameter the displayed text is sent, not the selected
						// item, so typed text not in the list is sent too.
						if (serverObjectMethodOptions.Signature[spc.MethodParametrOrder - 1] == typeof(String))
						{
                            if (spc.Control.Text.Trim().Length > 0) queryArgument[spc.MethodParametrOrder - 1] = spc.Control.Text;
                            else queryArgument[spc.MethodParametrOrder - 1] = null;
                        }
						else
						{
							Object objectValue = ((ComboBox)spc.Control).SelectedItem;
							// GetUnderlyingType returns null for a non-nullable type, so only a
							// Nullable enum parameter requires EnumBindingValue items; a plain
							// enum or any other type receives SelectedItem as is.
							Type objType = Nullable.GetUnderlyingType(serverObjectMethodOptions.Signature[spc.MethodParametrOrder - 1]);
							if (objType != null && objType.IsEnum)
							{
								if (objectValue is EnumBindingValue) { queryArgument[spc.MethodParametrOrder - 1] = ((EnumBindingValue)objectValue).Value; }
								else
								{
									if (objectValue == null)
									{
										throw new Exception("В комбобоксе не выбрано значение.");
									}
									throw new Exception("Используйте структуру SearchDataManager.EnumBindingValue для задания значений комбобокса.");
								}
							}
							else queryArgument[spc.MethodParametrOrder - 1] = objectValue;
						}
					}

					// DateInput is excluded here because it is handled below with its own
					// DateTime? rule.
					if ((spc.Control is MaskedTextBox) && !(spc.Control is DateInput))
					{
						if (!spc.Control.Enabled)
						{
							queryArgument[spc.MethodParametrOrder - 1] = null;
							continue;
						}

                        if (serverObjectMethodOptions.Signature[spc.MethodParametrOrder - 1] == typeof(String))
						{
                            if (spc.Control.Text.Trim().Length > 0) queryArgument[spc.MethodParametrOrder - 1] = spc.Control.Text;
                            else queryArgument[spc.MethodParametrOrder - 1] = null;
                        }
						else
						{
							throw new Exception("MaskedTextBox может выдавать только строку");
						}
					}

					if ((spc.Control is DateInput))
					{
						if (!spc.Control.Enabled)
						{
							queryArgument[spc.MethodParametrOrder - 1] = null;
							continue;
						}

						// The parameter must be exactly DateTime?; an invalid or incomplete date
						// is sent as null.
						if (serverObjectMethodOptions.Signature[spc.MethodParametrOrder - 1] == typeof(DateTime?))
						{
							if (((DateInput)spc.Control).IsValid) queryArgument[spc.MethodParametrOrder - 1] = ((DateInput)spc.Control).Value;
							else queryArgument[spc.MethodParametrOrder - 1] = null;
						}
						else
						{
							throw new Exception("DateInput может быть только DateTime?");
						}
					}
				}
            }
            // The UI enters the loading state only after every argument is built, so a mapping
            // exception leaves the controls enabled and no worker started.
            if (statusBar != null)
            {
                statusBar.Text = "Загрузка данных";
            }
            if (LoadingStateChanged != null && LoadingStateChanged.GetInvocationList().Length > 0)
            { LoadingStateChanged(this, new LoadingStateChangedArgs(LoadingStateEnum.Loading)); }
            // Disabling the grid and parameter controls keeps inputs unchanged during the query;
            // bgw_RunWorkerCompleted re-enables them on success and on error. RunWorkerAsync
            // throws InvalidOperationException if a query is still running.
            SuspendControls(false);
            bgw.RunWorkerAsync(queryArgument);
        }

        /// <summary>
        /// Запускает процедуру фильтрации имеющейся информации, выбранной из БД
        /// </summary>
        public void Filter()
        {
            // An empty result clears any earlier filter, so all rows show again.
            String rowFilter = "";
            foreach (SearchParametersControl spc in searchParametersControls)
            {
                // Controls with no column name or no entered value add no condition; the rest are
                // joined with "and". Example: Name like '*ab*' and Code=5.
                if (spc.DTColumnName != null && ContainsValue(spc.Control))
                {
                    if (rowFilter.Length > 0) rowFilter += " and ";
                    // Typed brackets, asterisks and percent signs are bracketed for the like
                    // filters, so they match as written: a*b becomes a[*]b.
                    string pattern = Regex.Replace(spc.Control.Text.Replace("'", "''"), @"[\[\]*%]", "[$0]");
                    switch (spc.FilteringType)
                    {
                        case ControlFilteringTypeEnum.Equality:
                            // Text is inserted as written, so it must already be a valid
                            // expression value for the column type, such as a number.
                            rowFilter += spc.DTColumnName + "=" + spc.Control.Text;
                            break;
                        case ControlFilteringTypeEnum.Like:
                            // Doubling single quotes keeps the text inside the string literal,
                            // and the asterisk matches the leading text: it's becomes 'it''s*'.
                            rowFilter += spc.DTColumnName + " like '" + pattern + "*'";
                            break;
                        case ControlFilteringTypeEnum.AnyPosition:
                            // Asterisks on both ends match the text anywhere in the value: ab
                            // matches "cab" and "abc".
                            rowFilter += spc.DTColumnName + " like '*" + pattern + "*'";
                            break;
                    }
                }
            }
            // Before the first search there is no DataSource and the filter is dropped; afterwards
            // it must be the DataTable set by bgw_RunWorkerCompleted.
            if (dgv.DataSource != null) { ((DataTable)dgv.DataSource).DefaultView.RowFilter = rowFilter; }
        }

        private void CheckAvailability()
        {
            if (searchParametersControls == null)
            {
                throw new Exception("Не установлены контролы для поиска информации");
            }

            if (serverObjectMethodOptions == null)
            {
                throw new Exception("Не установлены настройки метода серверной процедуры");
            }

            // Example: a three-parameter method needs exactly three controls with non-zero order.
            int methodParametrCount = 0;
            foreach (SearchParametersControl spc in searchParametersControls)
            {
                if (spc.MethodParametrOrder != 0) methodParametrCount++;
            }
            if (serverObjectMethodOptions.Signature.Length != methodParametrCount)
            {
                throw new Exception("Нет соответствия между количеством контролов параметров поиска и параметров вызова метода серверной процедуры");
            }
        }

        /// <summary>
        /// False disables the grid and every parameter control; true re-enables the grid and the
        /// controls that were enabled before the search.
        /// </summary>
        private void SuspendControls(bool enable)
        {
            dgv.Enabled = enable;
            foreach (SearchParametersControl spc in searchParametersControls)
            {
                if (!enable && !bgw.IsBusy) enabledBeforeSearch[spc.Control] = spc.Control.Enabled;
                spc.Control.Enabled = enable && enabledBeforeSearch[spc.Control];
            }
        }

        /// <summary>
        /// Decides whether Filter adds a condition: text controls need non-whitespace text, date
        /// and time inputs a valid value; other control types never filter.
        /// </summary>
        private bool ContainsValue(Control control)
        {
            if (control is TextBox)
            {
                if (control.Text.Trim().Length > 0) return true;
                else return false;
            }
            else if (control is MaskedTextBox && !(control is DateInput) &&
                !(control is TimeInput))
            {
                if (control.Text.Trim().Length > 0) return true;
                else return false;
            }
            else if (control is DateInput)
            {
                if (((DateInput)control).IsValid) return true;
                else return false;
            }
            else if (control is TimeInput)
            {
                if (((TimeInput)control).IsValid) return true;
                else return false;
            }
            else if (control is ComboBox)
            {
                if (control.Text.Trim().Length > 0) return true;
                else return false;
            }
            else return false;
        }
    }
}
