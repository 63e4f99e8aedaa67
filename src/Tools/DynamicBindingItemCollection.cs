using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Nemesis.UI.Tools
{
    /// <summary>
    /// Коллекция динамических привязок на основании бизнес-правил.
    /// </summary>
    public class DynamicBindingItemCollection : Collection<DynamicBindingItem>
    {
        /// <summary>
        /// Добавляет в коллекцию указанную привязку.
        /// </summary>
        /// <param name="control">Привязываемый котрол.</param>
        /// <param name="method">Метод политики.</param>
        /// <returns>Созданная привязка.</returns>
        public DynamicBindingItem Add(Control control, Delegate method)
        {
            return Add(control, method, null);
        }

        /// <summary>
        /// Добавляет в коллекцию указанную привязку.
        /// </summary>
        /// <param name="control">Привязываемый котрол.</param>
        /// <param name="method">Метод политики.</param>
        /// <param name="parent">Родительская привязка.</param>
        /// <returns>Созданная привязка.</returns>
        public DynamicBindingItem Add(Control control, Delegate method, DynamicBindingItem parent)
        {
            // 1 is the default for bindingStartsFrom.
            return Add(control, method, parent, 1);
        }

        /// <summary>
        /// Добавляет в коллекцию указанную привязку.
        /// </summary>
        /// <param name="control">Привязываемый котрол.</param>
        /// <param name="method">Метод политики.</param>
        /// <param name="parent">Родительская привязка.</param>
        /// <param name="bindingStartsFrom">Задает действие по умолчанию для свойства Enabled.</param>
        /// <returns>Созданная привязка.</returns>
        public DynamicBindingItem Add(Control control, Delegate method, DynamicBindingItem parent, int bindingStartsFrom)
        {
            // 1500 is the default for timerStart.
            return Add(control, method, parent, bindingStartsFrom, 1500);
        }

        /// <summary>
        /// Добавляет в коллекцию указанную привязку.
        /// </summary>
        /// <param name="control">Привязываемый котрол.</param>
        /// <param name="method">Метод политики.</param>
        /// <param name="parent">Родительская привязка.</param>
        /// <param name="bindingStartsFrom">Задает действие по умолчанию для свойства Enabled.</param>
        /// <param name="timerStart">Время запуска таймера.</param>
        /// <returns>Созданная привязка.</returns>
        public DynamicBindingItem Add(Control control, Delegate method, DynamicBindingItem parent, int bindingStartsFrom, int timerStart)
        {
            DynamicBindingItem dynamicBinding = new DynamicBindingItem(control, method, parent, bindingStartsFrom, timerStart);
            // Add appends the binding and also returns it, so the caller can pass it as the parent
            // of a later binding.
            Add(dynamicBinding);
            return dynamicBinding;
        }
    }
}
