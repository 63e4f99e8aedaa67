using System;
using System.Windows.Forms;
using Nemesis.UI.Components;
using System.Collections.ObjectModel;

namespace Nemesis.UI.Tools
{
	/// <summary>
	/// Коллекция параметров поиска.
	/// </summary>
	public class SearchParameterCollection : KeyedCollection<string, SearchParameter>
	{
		/// <summary>
		/// Создание экземпляра класса.
		/// </summary>
		public SearchParameterCollection() : base(StringComparer.InvariantCultureIgnoreCase) { }

		/// <summary>
		/// Происходит при изменении коллекции.
		/// </summary>
		public event EventHandler Changed;

		/// <summary>
		/// Добавляет новый параметр поиска.
		/// </summary>
		/// <param name="name">Имя параметра.</param>
		/// <param name="control">Контрол, связанный с параметром.</param>
		public void Add(string name, Control control)
		{
			Add(new SearchParameter(name, control));
		}

		/// <summary>
		/// Добавляет новый параметр поиска.
		/// </summary>
		/// <param name="name">Имя параметра.</param>
		/// <param name="control">Контрол, связанный с параметром.</param>
		/// <param name="isObligatory">Признак того, что параметр обязателен для заполнения.</param>
		public void Add(string name, Control control, bool isObligatory)
		{
			Add(new SearchParameter(name, control, isObligatory));
		}

		/// <summary>
		/// Добавляет новый параметр поиска.
		/// </summary>
		/// <param name="name">Имя параметра.</param>
		/// <param name="control">Контрол, связанный с параметром.</param>
		/// <param name="columnName">Имя колонки, по которой будет происходить фильтрация.</param>
		/// <param name="filteringType">Тип фильтрации.</param>
		public void Add(string name, Control control, string columnName, SearchParameterFilteringType filteringType)
		{
			Add(new SearchParameter(name, control, columnName, filteringType));
		}

		/// <summary>
		/// Добавляет новый параметр поиска.
		/// </summary>
		/// <param name="name">Имя параметра.</param>
		/// <param name="control">Контрол, связанный с параметром.</param>
		/// <param name="columnName">Имя колонки, по которой будет происходить фильтрация.</param>
		/// <param name="filteringType">Тип фильтрации.</param>
		/// <param name="isObligatory">Признак того, что параметр обязателен для заполнения.</param>
		public void Add(string name, Control control, string columnName, SearchParameterFilteringType filteringType, bool isObligatory)
		{
			Add(new SearchParameter(name, control, columnName, filteringType, isObligatory));
		}

		/// <summary>
		/// The parameter name is the key; SearchManager matches it against the search method's
		/// parameter names.
		/// </summary>
		protected override string GetKeyForItem(SearchParameter item)
		{
			return item.Name;
		}

		/// <summary>
		/// Every change path raises Changed after the base call, so listeners see the collection
		/// already updated.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			OnChanged();
		}

		protected override void InsertItem(int index, SearchParameter item)
		{
			base.InsertItem(index, item);
			OnChanged();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			OnChanged();
		}

		protected override void SetItem(int index, SearchParameter item)
		{
			base.SetItem(index, item);
			OnChanged();
		}

		protected virtual void OnChanged()
		{
			// A listener may throw to reject the change, but the item is already added or removed
			// by then.
			if (Changed != null)
				Changed(this, new EventArgs());
		}
	}
}
