/*
 * Test doubles for the UI framework's host layer. TestProvider is installed as
 * UIManager.UIProvider and records the pages, tool forms, messages and form implementations that
 * the code under test asks for. TestDockable and TestModal record the calls they get and raise
 * Closing, Closed and dock events much as a host would. TestModal shows a modal form by adding it
 * to its parent's controls. MessageLoop runs a real WinForms loop, and Protected calls non-public
 * methods, so tests can drive asynchronous UI code and protected handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Nemesis.UI;
using Nemesis.UI.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nemesis.UI.Tests
{
    /// <summary>
    /// A host's provider for the tests: records what reaches it and hands out recording implementations.
    /// </summary>
    public class TestProvider : IUIProvider
    {
        /// <summary>
        /// Each entry names the request and its title, page name or type name.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public readonly List<object[]> Messages = new List<object[]>();
        public readonly List<TestDockable> Dockables = new List<TestDockable>();
        public readonly List<TestModal> Modals = new List<TestModal>();

        public static TestProvider Install()
        {
            TestProvider provider = new TestProvider();
            // Every later implementation request from the UI layer comes to this instance until
            // another test installs its own.
            UIManager.UIProvider = provider;
            return provider;
        }

        public void StartNewPage(Control page, string title) { Calls.Add("StartNewPage " + title); }
        public void ClosePage(Control page) { Calls.Add("ClosePage " + page.Name); }
        public void ShowToolForm(Type toolFormType) { Calls.Add("ShowToolForm " + toolFormType.Name); }

        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Messages.Add(new object[] { message, caption, buttons, icon, defaultButton });
            // Always answers OK, so code that asks a question goes down its OK path.
            return DialogResult.OK;
        }

        public IDocumentFormImplementation CreateDocumentFormImplementation(DocumentForm form) { return Add(new TestDockable()); }
        public IToolFormImplementation CreateToolFormImplementation(ToolForm form) { return Add(new TestDockable()); }

        /// <summary>
        /// Each modal form gets its own TestModal, kept in creation order, so tests can index
        /// Modals to find the form shown and whether it closed.
        /// </summary>
        public IModalFormImplementation CreateModalFormImplementation(ModalForm form)
        {
            TestModal modal = new TestModal(form);
            Modals.Add(modal);
            return modal;
        }

        private TestDockable Add(TestDockable dockable)
        {
            Dockables.Add(dockable);
            return dockable;
        }
    }

    public static class Protected
    {
        /// <summary>
        /// Binds a protected method of the target to a delegate, so a test calls it as the framework does.
        /// </summary>
        public static TDelegate Method<TDelegate>(object target, string name) where TDelegate : class
        {
            // Looks the method up on the runtime type among non-public instance methods, so it
            // finds protected overrides such as OnKeyUp on a TextBox.
            MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
            return (TDelegate)(object)Delegate.CreateDelegate(typeof(TDelegate), target, method);
        }
    }

    public static class MessageLoop
    {
        /// <summary>
        /// Calls start from the form's message loop and runs the loop until the form is closed (ten seconds at most).
        /// </summary>
        public static void Run(Form form, Action start)
        {
            // The WinForms timer ticks on the UI thread. After ten seconds it closes the form, so
            // a search or worker that never finishes cannot hang the test run.
            using (Timer limit = new Timer { Interval = 10000 })
            {
                limit.Tick += (s, e) => form.Close();
                // Starting from Shown means the loop is already pumping, so work that posts back
                // to the UI thread is processed while start's operation runs.
                form.Shown += (s, e) => { limit.Start(); start(); };
                Application.Run(form);
            }
        }
    }

    /// <summary>
    /// Keeps the values it is given; its flags start false, as a plain class's do.
    /// </summary>
    public class TestDockable : IDocumentFormImplementation, IToolFormImplementation
    {
        public readonly List<string> Calls = new List<string>();

        public Guid Guid { get; set; }
        public Image TitleImage { get; set; }
        public string TitleText { get; set; }
        public string ToolTipText { get; set; }
        public bool AllowClose { get; set; }
        public bool AllowCollapse { get; set; }
        public bool AllowDockTop { get; set; }
        public bool AllowDockBottom { get; set; }
        public bool AllowDockLeft { get; set; }
        public bool AllowDockRight { get; set; }
        public bool AllowDockCenter { get; set; }
        public bool AllowFloat { get; set; }
        public bool ShowOptions { get; set; }
        /// <summary>
        /// Only Open and Close change this. IsDocked follows it, and IsFloating and IsCollapsed
        /// stay false.
        /// </summary>
        public bool IsOpen { get; private set; }
        public bool IsFloating { get { return false; } }
        public bool IsDocked { get { return IsOpen; } }
        public bool IsCollapsed { get { return false; } }

        public void Activate() { Calls.Add("Activate"); }
        /// <summary>
        /// Raises DockSituationChanged after IsOpen is set, so handlers see the form as open.
        /// </summary>
        public void Open() { Calls.Add("Open"); IsOpen = true; DockSituationChanged(this, EventArgs.Empty); }

        public bool Close()
        {
            Calls.Add("Close");
            CancelEventArgs e = new CancelEventArgs();
            // A handler can veto by setting Cancel, which leaves IsOpen true and skips Closed.
            Closing(this, e);
            if (e.Cancel)
                return false;
            IsOpen = false;
            Closed(this, EventArgs.Empty);
            return true;
        }

        public event EventHandler Closed;
        public event CancelEventHandler Closing;
        public event EventHandler DockSituationChanged;
    }

    /// <summary>
    /// Shows the modal form in front of its parent's controls and takes it out on Close.
    /// </summary>
    public class TestModal : IModalFormImplementation
    {
        public readonly ModalForm Form;
        public DocumentForm Parent;
        /// <summary>
        /// The trailing underscore keeps the flag apart from the Closed event. It is set only when
        /// a close is not cancelled.
        /// </summary>
        public bool Closed_;

        public TestModal(ModalForm form) { Form = form; }

        public void Activate() { }

        public void Show(DocumentForm parent)
        {
            Parent = parent;
            // The modal form becomes a child control of the parent and is brought to the front, so
            // it covers the document while shown.
            parent.Controls.Add(Form);
            Form.BringToFront();
        }

        public bool Close()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (Closing != null)
                Closing(this, e);
            if (e.Cancel)
                return false;
            // Parent is null if Show never ran, so nothing is removed then. The form is still
            // marked closed.
            if (Parent != null)
                Parent.Controls.Remove(Form);
            Closed_ = true;
            if (Closed != null)
                Closed(this, EventArgs.Empty);
            return true;
        }

        public event EventHandler Closed;
        public event CancelEventHandler Closing;
    }
}
