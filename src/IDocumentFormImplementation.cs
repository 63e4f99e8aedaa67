using System;

namespace Nemesis.UI
{
    /// <summary>
    /// Реализация формы документа, которую предоставляет приложение.
    /// </summary>
    public interface IDocumentFormImplementation : IDockableFormImplementation
    {
    }
}
