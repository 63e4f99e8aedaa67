// Заглушка: замещает отдельную библиотеку диагностики производителя (Nemesis.Diagnostics), которой
// здесь нет. Пишет записи журнала через System.Diagnostics.Trace.
using System;

namespace Nemesis.Diagnostics
{
    /// <summary>
    /// Журнал приложения.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Записывает в журнал ошибку.
        /// </summary>
        public static void Error(string message, Exception exception)
        {
            System.Diagnostics.Trace.TraceError("{0}: {1}", message, exception);
        }

        /// <summary>
        /// Записывает в журнал предупреждение.
        /// </summary>
        public static void Warning(string message, Exception exception)
        {
            System.Diagnostics.Trace.TraceWarning("{0}: {1}", message, exception);
        }

        /// <summary>
        /// Записывает в журнал отладочное сообщение.
        /// </summary>
        public static void Trace(string message)
        {
            System.Diagnostics.Trace.TraceInformation(message);
        }
    }
}
