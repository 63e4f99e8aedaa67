/*
 * Read-only description of one search field: a name, the input control holding its value,
 * optionally the data column it filters and how it filters it, and whether it must be filled.
 * Constructors chain down to the three-argument one, which checks the name and control; the column
 * overloads add a non-null column name and a filtering type.
 */
using System;
using System.Windows.Forms;

namespace Nemesis.UI.Tools
{
    public class SearchParameter
    {
        #region Переменные

        private string name;
        private Control control;
        private string columnName;
        private SearchParameterFilteringType filteringType;
        private bool isObligatory;

        #endregion

        #region Свойства

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public Control Control
        {
            get
            {
                return this.control;
            }
        }

        public string ColumnName
        {
            get
            {
                return this.columnName;
            }
        }

        public SearchParameterFilteringType FilteringType
        {
            get
            {
                return this.filteringType;
            }
        }

        public bool IsObligatory
        {
            get
            {
                return this.isObligatory;
            }
        }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Shorthand for an optional parameter with no column; ColumnName stays null and
        /// FilteringType keeps its default value.
        /// </summary>
        public SearchParameter(string name, Control control)
            : this(name, control, false)
        {
        }

        public SearchParameter(string name, Control control, bool isObligatory)
        {
            // Null and empty names are both rejected; a name made of spaces passes.
            if ((name == null) || (name.Length == 0))
                throw new ArgumentException("name не должен быть пустым!", "name");
            if (control == null)
                throw new ArgumentNullException("control");

            this.name = name;
            this.control = control;
            this.isObligatory = isObligatory;
        }

        public SearchParameter(string name, Control control, string columnName, SearchParameterFilteringType filteringType)
            : this(name, control, columnName, filteringType, false)
        {
        }

        public SearchParameter(string name, Control control,
            string columnName, SearchParameterFilteringType filteringType, bool isObligatory)
            : this(name, control, isObligatory)
        {
            // An empty column name passes; only null is rejected, after the name and control
            // checks in the chained constructor.
            if (columnName == null)
                throw new ArgumentNullException("columnName");

            this.columnName = columnName;
            this.filteringType = filteringType;
        }

        #endregion
    }
}
