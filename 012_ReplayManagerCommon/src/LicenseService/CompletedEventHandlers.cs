/*
 * Callback signatures raised when asynchronous licence web service calls finish;
 * ActivateExtension's handler takes the base AsyncCompletedEventArgs, so it carries no result
 * value.
 */
namespace ReplayManagerCommon.LicenseService
{
    public delegate void SayHelloCompletedEventHandler(object sender, SayHelloCompletedEventArgs e);

    public delegate void RequestConfirmationKeyCompletedEventHandler(object sender, RequestConfirmationKeyCompletedEventArgs e);

    public delegate void ActivateRequestCompletedEventHandler(object sender, ActivateRequestCompletedEventArgs e);

    public delegate void ActivateExtensionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
