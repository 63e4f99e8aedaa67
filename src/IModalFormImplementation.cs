/*
 * Contract for a modal form's host object: show over a DocumentForm, activate, close, with a
 * cancellable Closing.
 */
using System;
using System.ComponentModel;

using Nemesis.UI.Forms;

namespace Nemesis.UI
{
    public interface IModalFormImplementation
    {
        void Activate();
        bool Close();
        void Show(DocumentForm parent);

        event EventHandler Closed;
        event CancelEventHandler Closing;
    }
}
