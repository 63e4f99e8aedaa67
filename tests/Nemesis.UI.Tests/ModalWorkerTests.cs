/*
 * Tests for ModalWorker, each run inside a real WinForms message loop under a recording
 * TestProvider. The Run helper puts a DocumentForm in a host form, starts the worker from the loop
 * and closes the host from WorkCompleted, so the loop ends once the work is done. The provider's
 * Modals list then shows which progress form was shown, over which parent, and whether it was
 * closed. The tests check threading, progress reporting, result, error and cancel reporting, and
 * the misuse the worker refuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Nemesis.UI.Components;
using Nemesis.UI.Forms;
using Xunit;

namespace Nemesis.UI.Tests
{
    public class ModalWorkerTests
    {
        /// <summary>
        /// Derives from the progress form and adds nothing, so a test can tell a form created from
        /// ProgressFormType apart from the default progress form.
        /// </summary>
        public class OwnProgressForm : ModalWorkerProgressForm { }

        /// <summary>
        /// Runs the message loop with a document form until the worker completes.
        /// </summary>
        private static ModalWorkerWorkCompletedEventArgs Run(ModalWorker worker, Action<DocumentForm> start)
        {
            ModalWorkerWorkCompletedEventArgs result = null;
            using (Form host = new Form())
            {
                DocumentForm document = new DocumentForm { Dock = DockStyle.Fill };
                host.Controls.Add(document);
                // Closing the host makes Application.Run in MessageLoop.Run return, so Run returns
                // only after WorkCompleted or the ten-second limit. If the limit is hit first,
                // result stays null.
                worker.WorkCompleted += (s, e) => { result = e; host.Close(); };
                MessageLoop.Run(host, () => start(document));
            }
            return result;
        }

        [Fact]
        public void RunWorkerAsync_ShowsProgressOverParentRunsOffTheUIThreadAndCloses()
        {
            TestProvider provider = TestProvider.Install();
            int uiThread = Thread.CurrentThread.ManagedThreadId;
            int workThread = 0, completedThread = 0;
            List<string> labels = new List<string>();
            List<ProgressBarStyle> styles = new List<ProgressBarStyle>();

            // Progress reporting is switched on here because ReportProgress throws
            // InvalidOperationException on a worker without it (see ModalWorker_RefusesMisuse).
            ModalWorker worker = new ModalWorker { WorkerReportsProgress = true };
            worker.DoWork += (s, e) =>
            {
                workThread = Thread.CurrentThread.ManagedThreadId;
                // A message-only report is expected to set a marquee bar, and a report with a
                // percentage a blocks bar, as the assertion on styles below checks.
                worker.ReportProgress("Шаг 1");
                worker.ReportProgress("Шаг 2", 40);
                e.Result = (int)e.Argument * 2;
            };
            worker.WorkCompleted += (s, e) => completedThread = Thread.CurrentThread.ManagedThreadId;

            DocumentForm parent = null;
            ModalWorkerWorkCompletedEventArgs result = Run(worker, document =>
            {
                parent = document;
                // The argument 21 reaches DoWork as e.Argument and comes back doubled, so
                // result.Result must be 42. IsBusy must already be true when the call returns.
                worker.RunWorkerAsync(document, 21);
                Assert.True(worker.IsBusy);
                // The progress form is created and shown during RunWorkerAsync, so it is already
                // the first recorded modal. The handler reads the single label and the single
                // progress bar after each report.
                ModalWorkerProgressForm form = (ModalWorkerProgressForm)provider.Modals[0].Form;
                form.ProgressChanged += (s, e) =>
                {
                    labels.Add(form.Controls.OfType<Label>().Single().Text);
                    styles.Add(form.Controls.OfType<ProgressBar>().Single().Style);
                };
            });

            Assert.Equal(42, result.Result);
            Assert.Null(result.Error);
            Assert.NotEqual(uiThread, workThread);
            // Work runs on another thread, but WorkCompleted must come back on the UI thread,
            // where the loop runs.
            Assert.Equal(uiThread, completedThread);
            TestModal modal = provider.Modals.Single();
            Assert.Equal("DefaultModalWorkerProgressForm", modal.Form.GetType().Name);
            Assert.Same(parent, modal.Parent);
            Assert.True(modal.Closed_);
            Assert.False(worker.IsBusy);
            Assert.Equal(new[] { "Шаг 1", "Шаг 2" }, labels);
            Assert.Equal("Marquee Blocks", string.Join(" ", styles));
        }

        [Fact]
        public void RunWorkerAsync_ChoosesTheProgressFormAndReportsErrorAndCancel()
        {
            TestProvider provider = TestProvider.Install();
            ModalWorker worker = new ModalWorker { ProgressFormType = typeof(OwnProgressForm) };
            // The exception thrown in DoWork must not escape; it is delivered as result.Error.
            worker.DoWork += (s, e) => { throw new InvalidTimeZoneException(); };
            ModalWorkerWorkCompletedEventArgs result = Run(worker, document => worker.RunWorkerAsync(document));
            Assert.IsType<InvalidTimeZoneException>(result.Error);
            Assert.IsType<OwnProgressForm>(provider.Modals[0].Form);

            OwnProgressForm given = new OwnProgressForm();
            worker = new ModalWorker { ProgressFormType = typeof(OwnProgressForm) };
            worker.DoWork += (s, e) => e.Cancel = true;
            // A form passed as the third argument is shown instead of creating one from
            // ProgressFormType. It is the second modal because this test's provider has already
            // recorded one.
            result = Run(worker, document => worker.RunWorkerAsync(document, null, given));
            Assert.True(result.Cancelled);
            Assert.Same(given, provider.Modals[1].Form);
            Assert.True(provider.Modals[1].Closed_);
        }

        [Fact]
        public void ModalWorker_RefusesMisuse()
        {
            TestProvider.Install();
            ModalWorker worker = new ModalWorker();
            // A worker left at its defaults refuses ReportProgress and CancelAsync. ModalForm
            // itself is refused as a ProgressFormType with ArgumentException.
            Assert.Throws<InvalidOperationException>(() => worker.ReportProgress("x"));
            Assert.Throws<InvalidOperationException>(() => worker.CancelAsync());
            Assert.Throws<ArgumentException>(() => worker.ProgressFormType = typeof(ModalForm));
            ModalWorker idle = new ModalWorker { WorkerReportsProgress = true };
            string reported = null;
            idle.ProgressChanged += (s, e) => reported = e.ProgressMessage;
            // Before any run, ReportProgress raises ProgressChanged directly with the given
            // message.
            idle.ReportProgress("до запуска");
            Assert.Equal("до запуска", reported);

            ManualResetEvent release = new ManualResetEvent(false);
            // DoWork blocks on the event, so the worker is still busy when the second
            // RunWorkerAsync is tried. Setting release afterwards lets the work finish and the
            // loop close.
            worker.DoWork += (s, e) => release.WaitOne();
            Exception second = null;
            Run(worker, document =>
            {
                worker.RunWorkerAsync(document);
                second = Record.Exception(() => worker.RunWorkerAsync(document));
                release.Set();
            });
            Assert.IsType<InvalidOperationException>(second);
        }
    }
}
