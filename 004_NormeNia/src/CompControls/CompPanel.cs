using DevExpress.XtraEditors;

namespace NormeNia.CompControls
{
    /// <summary>
    /// The project's panel: a PanelControl that takes the border and look and feel the forms set on it.
    /// </summary>
    public class CompPanel : PanelControl
    {
    }
}
