using System.ServiceModel.Channels;


namespace ReplayManagerAPI
{
    /// <summary>
    /// This function can be used to override binding properties such as timeout and buffer sizes on construction
    /// of a ReplayManagerProxy instance. Control returns to the caller after binding properties have been
    /// initialized.
    /// </summary>
    /// <param name="binding">The binding object to be adjusted.</param>
    /// <param name="server">The server on which the proxy object is attempting to connect.</param>
    /// <returns>The adjusted Binding object</returns>
    public delegate Binding AdjustBinding(Binding binding, string server);
}
