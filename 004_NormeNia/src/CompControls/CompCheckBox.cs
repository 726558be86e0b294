using DevExpress.XtraEditors;

namespace NormeNia.CompControls
{
    /// <summary>
    /// The project's check box: a CheckEdit whose caption, check style and look and feel the forms set
    /// through Properties.
    /// </summary>
    public class CompCheckBox : CheckEdit
    {
    }
}
