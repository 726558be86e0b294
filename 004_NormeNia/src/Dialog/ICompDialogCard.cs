namespace NormeNia.Dialog
{
    public interface ICompDialogCard
    {
        /// <summary>
        /// Returns true when the page's current input lets the dialog be confirmed.
        /// </summary>
        bool IsReadyToOkay();       // Does this dialog match requirements to be okayed?
    }
}
