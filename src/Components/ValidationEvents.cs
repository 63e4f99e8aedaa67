namespace Nemesis.UI.Components
{
    /// <summary>
    /// Represents the method that will handle a custom validation event of a ValidationProvider or ValidationRule class.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Nemesis.UI.Components.CustomValidationEventArgs"/> instance containing the event data.</param>
    public delegate void CustomValidationEventHandler(object sender,CustomValidationEventArgs e);
}
