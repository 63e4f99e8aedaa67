using System;

namespace Nemesis.UI
{
    /// <summary>
    /// Реализация инструментальной формы, которую предоставляет приложение.
    /// </summary>
    public interface IToolFormImplementation : IDockableFormImplementation
    {
    }
}
