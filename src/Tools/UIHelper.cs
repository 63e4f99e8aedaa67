using System;
using System.Windows.Forms;

namespace Nemesis.UI.Tools
{
    /// <summary>
    /// Вспомогательный класс для работы с пользовательским интерфейсом.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Обработчик перечисления контролов.
        /// </summary>
        /// <param name="control">Обрабатываемый контрол.</param>
        [Obsolete("Используйте делегат EnumerateControlsHandler(Control control, ref bool enumerateChildren, ref bool cancel)")]
        public delegate void EnumerateHandler(Control control);

        /// <summary>
        /// Перечисляет все контролы, расположенные в указанном контейнере.
        /// </summary>
        /// <param name="container">Контейнер для перечисления.</param>
        /// <param name="handler">Метод-обработчик перечисления.</param>
        [Obsolete("Используйте EnumerateControls(Control container, EnumerateControlsHandler handler)")]
        public static void EnumerateControls(Control container, EnumerateHandler handler)
        {
            // Depth-first pre-order: the handler sees a parent before its children.
            foreach (Control control in container.Controls)
            {
                handler(control);
                EnumerateControls(control, handler);
            }
        }

        /// <summary>
        /// Перечисляет все контролы, расположенные в указанном контейнере.
        /// </summary>
        /// <param name="container">Контейнер для перечисления.</param>
        /// <param name="handler">Метод-обработчик перечисления.</param>
        public static void EnumerateControls(Control container, EnumerateControlsHandler handler)
        {
            foreach (Control control in container.Controls)
            {
                // The handler can set this to false to skip the children of this control and keep
                // going with its siblings.
                bool enumerateChildren = true;

                bool cancel = false;
                handler(control, ref enumerateChildren, ref cancel);

                if (cancel)
                {
                    // Cancelling stops only this level; a recursive call that returns here does
                    // not tell its caller, which goes on with the next sibling.
                    return;
                }

                if (enumerateChildren)
                {
                    EnumerateControls(control, handler);
                }
            }
        }
    }
}
