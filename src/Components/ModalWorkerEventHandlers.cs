namespace Nemesis.UI.Components
{
    /// <summary>
    /// Represents the method that will handle the DoWork event of a ModalWorker class.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Nemesis.UI.Components.ModalWorkerDoWorkEventArgs"/> instance containing the event data.</param>
    public delegate void ModalWorkerDoWorkEventHandler(object sender,ModalWorkerDoWorkEventArgs e);
    /// <summary>
    /// Handler for progress reports from a ModalWorker.
    /// </summary>
    public delegate void ModalWorkerProgressChangedEventHandler(object sender,ModalWorkerProgressChangedEventArgs e);
    /// <summary>
    /// Handler raised when the work of a ModalWorker has finished.
    /// </summary>
    public delegate void ModalWorkerWorkCompletedEventHandler(object sender,ModalWorkerWorkCompletedEventArgs e);
}
