using DevExpress.XtraEditors;

namespace NormeNia.CompControls
{
    /// <summary>
    /// The project's push button: a SimpleButton that takes the look and feel the forms set on it.
    /// </summary>
    public class CompButton : SimpleButton
    {
    }
}
