using System;
using System.ComponentModel;


namespace Nemesis.UI.Components
{
    /// <summary>
    /// Предоставляет данные для добавления обработчика события для запуска модального потока.
    /// </summary>
    public class ModalWorkerDoWorkEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ModalWorkerDoWorkEventArgs(Object argument)
        {
            // Argument is fixed at construction; only Result and the inherited Cancel flag can be
            // changed by the handler.
            this.argument = argument;
        }

        private Object argument;

        /// <summary>
        /// Получает значение, которое вызывающий поток может использовать в DoWork обработчик.
        /// </summary>
        public Object Argument
        {
            get { return this.argument; }
        }

        /// <summary>
        /// Stays null unless the handler sets it.
        /// </summary>
        private Object result;

        /// <summary>
        /// Получает или устанавливает значение, которое будет возвращено вызывающему потоку.
        /// </summary>
        public Object Result
        {
            get { return this.result; }
            set { this.result = value; }
        }
    }
}
