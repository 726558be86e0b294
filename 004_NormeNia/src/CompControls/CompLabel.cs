using DevExpress.XtraEditors;

namespace NormeNia.CompControls
{
    /// <summary>
    /// The project's label: a LabelControl that takes the look and feel the forms set on it.
    /// </summary>
    public class CompLabel : LabelControl
    {
    }
}
