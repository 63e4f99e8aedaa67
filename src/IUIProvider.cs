/*
 * Contract a host supplies to the UI layer. It creates the document, tool and modal form
 * implementations, shows a tool form by type and shows message boxes. The two page methods are
 * marked obsolete in favour of DocumentForm's Open and Close.
 */
using System;
using System.Windows.Forms;

using Nemesis.UI.Forms;

namespace Nemesis.UI
{
    public interface IUIProvider
    {
        [Obsolete("Наследуйте класс Nemesis.UI.Controls.DocumentForm и используйте его метод Open().")]
        void StartNewPage(Control page, string title);
        [Obsolete("Наследуйте класс Nemesis.UI.Controls.DocumentForm и используйте его метод Close().")]
        void ClosePage(Control page);

        void ShowToolForm(Type toolFormType);
        
        DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

        IDocumentFormImplementation CreateDocumentFormImplementation(DocumentForm form);
        IToolFormImplementation CreateToolFormImplementation(ToolForm form);
        IModalFormImplementation CreateModalFormImplementation(ModalForm form);
    }
}
