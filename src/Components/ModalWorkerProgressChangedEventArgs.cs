using System;

namespace Nemesis.UI.Components
{
    /// <summary>
    /// Предоставляет данные для добавления в очередь выполнения модального потока события сообщении о ходе выполнения.
    /// </summary>
    public class ModalWorkerProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="progressMessage">Сообщение о ходе процесса.</param>
        /// <param name="progressPercentage">Процент завершения задачи. Если установлено значение null, то потребитель события сам определит способ отображения нужного индикатора выполнения (например, марка-вертушок) в зависимости от реализации инструмента.</param>
        /// <param name="userState">Произвольный объект с пользовательскими параметрами.</param>
        public ModalWorkerProgressChangedEventArgs(String progressMessage, Int32? progressPercentage, Object userState)
        {
            // Values are stored as given, with no range check: a percentage below 0 or above 100
            // reaches the consumer unchanged.
            this.progressMessage = progressMessage;
            this.progressPercentage = progressPercentage;
            this.userState = userState;
        }

        private String progressMessage;

        /// <summary>
        /// Получает состояние процесса.
        /// </summary>
        public String ProgressMessage
        {
            get { return this.progressMessage; }
        }

        /// <summary>
        /// Null means no percentage is known, so the consumer chooses an indeterminate indicator
        /// instead of a fraction.
        /// </summary>
        private Int32? progressPercentage;

        /// <summary>
        /// Получает процент завершения задачи.
        /// </summary>
        public Int32? ProgressPercentage
        {
            get { return this.progressPercentage; }
        }

        /// <summary>
        /// Passed through untouched; its meaning is agreed between the sender and the handler.
        /// </summary>
        private Object userState;

        /// <summary>
        /// Получает объект, содержащий данные о состоянии другого потока.
        /// </summary>
        public Object UserState
        {
            get { return this.userState; }
        }
    }
}
