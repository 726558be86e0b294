// Stand-in for DevExpress.XtraEditors (not served by any registry): the label, button, check box and panel
// controls on plain System.Windows.Forms controls; skins and look-and-feel are kept but change nothing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    /// <summary>Resolves the values an AppearanceObject overrides on a control.</summary>
    internal static class Appearances
    {
        public static Font FontOf(AppearanceObject appearance, Control control)
        {
            return appearance.Options.UseFont || appearance.HasFont ? appearance.Font : control.Font;
        }

        public static Color ForeColorOf(AppearanceObject appearance, Control control)
        {
            return appearance.ForeColor.IsEmpty ? control.ForeColor : appearance.ForeColor;
        }

        public static TextFormatFlags FlagsOf(AppearanceObject appearance, bool wrapByDefault)
        {
            TextFormatFlags flags = TextFormatFlags.NoPrefix;
            WordWrap wrap = appearance.TextOptions.WordWrap;
            if (wrap == WordWrap.Wrap || (wrap == WordWrap.Default && wrapByDefault))
                flags |= TextFormatFlags.WordBreak;
            switch (appearance.TextOptions.HAlignment)
            {
                case HorzAlignment.Center: flags |= TextFormatFlags.HorizontalCenter; break;
                case HorzAlignment.Far: flags |= TextFormatFlags.Right; break;
            }
            switch (appearance.TextOptions.VAlignment)
            {
                case VertAlignment.Center: flags |= TextFormatFlags.VerticalCenter; break;
                case VertAlignment.Bottom: flags |= TextFormatFlags.Bottom; break;
            }
            return flags;
        }

        /// <summary>Shows a tool tip (plain or super) on a control while the mouse is over it.</summary>
        public static void SetTip(Control control, ref ToolTip toolTip, string text)
        {
            if (toolTip == null)
            {
                if (string.IsNullOrEmpty(text))
                    return;
                toolTip = new ToolTip();
            }
            toolTip.SetToolTip(control, text ?? "");
        }
    }

    /// <summary>A label that draws its text with its Appearance; Vertical auto-size keeps the width and grows the height.</summary>
    public class LabelControl : Control
    {
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
        private SuperToolTip superTip;
        private ToolTip toolTip;

        public LabelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            BackColor = Color.Transparent;
            TabStop = false;
            Appearance.Changed += (s, e) => UpdateSize();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public BorderStyles BorderStyle { get; set; }
        /// <summary>
        /// Stored but unused: OnPaint draws Appearance.Image at the top-left corner under the text,
        /// whereas DevExpress places the image beside the text as this value says.
        /// </summary>
        public ImageAlignToText ImageAlignToText { get; set; }
        /// <summary>
        /// Stored only: the text is always drawn as plain text, so HTML tags show literally, unlike
        /// DevExpress, where turning this on renders the supported formatting tags.
        /// </summary>
        public bool AllowHtmlString { get; set; }
        /// <summary>
        /// Ignored here, because painting and measuring always pass NoPrefix, so an ampersand is
        /// drawn as itself; in DevExpress a true value makes it underline the next character as a
        /// mnemonic.
        /// </summary>
        public bool UseMnemonic { get; set; } = true;

        public SuperToolTip SuperTip
        {
            get { return superTip; }
            // The stub shows only the tip's ToString text in a plain ToolTip; DevExpress shows the
            // super tip with its own title and content layout.
            set { superTip = value; Appearances.SetTip(this, ref toolTip, value == null ? null : value.ToString()); }
        }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; UpdateSize(); }
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); UpdateSize(); Invalidate(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); UpdateSize(); Invalidate(); }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (autoSizeMode == LabelAutoSizeMode.Vertical)
                UpdateSize();
        }

        private bool updating;

        private void UpdateSize()
        {
            if (updating || autoSizeMode == LabelAutoSizeMode.None)
                return;
            updating = true;
            try
            {
                Font font = Appearances.FontOf(Appearance, this);
                if (autoSizeMode == LabelAutoSizeMode.Vertical)
                {
                    Size text = TextRenderer.MeasureText(Text.Length == 0 ? " " : Text, font, new Size(Math.Max(1, Width), int.MaxValue), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
                    Height = text.Height;
                }
                else
                    Size = TextRenderer.MeasureText(Text.Length == 0 ? " " : Text, font, Size.Empty, TextFormatFlags.NoPrefix);
            }
            finally { updating = false; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color color = Enabled ? Appearances.ForeColorOf(Appearance, this) : SystemColors.GrayText;
            if (Appearance.Image != null)
                e.Graphics.DrawImage(Appearance.Image, 0, 0);
            TextRenderer.DrawText(e.Graphics, Text, Appearances.FontOf(Appearance, this), ClientRectangle, color,
                Appearances.FlagsOf(Appearance, autoSizeMode == LabelAutoSizeMode.Vertical || autoSizeMode == LabelAutoSizeMode.None));
        }
    }

    public class SimpleButton : Button
    {
        private SuperToolTip superTip;
        private ToolTip toolTip;
        private string tip;

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool AllowFocus { get { return GetStyle(ControlStyles.Selectable); } set { SetStyle(ControlStyles.Selectable, value); } }
        /// <summary>
        /// ImageLocation and ButtonStyle are kept but never drawn, so the button paints as a plain
        /// WinForms Button, while DevExpress places the image and draws the border by them.
        /// </summary>
        public ImageLocation ImageLocation { get; set; }
        public BorderStyles ButtonStyle { get; set; }

        public string ToolTip
        {
            get { return tip; }
            set { tip = value; Appearances.SetTip(this, ref toolTip, value); }
        }

        public SuperToolTip SuperTip
        {
            get { return superTip; }
            set { superTip = value; Appearances.SetTip(this, ref toolTip, value == null ? null : value.ToString()); }
        }

        /// <summary>The size that fits the caption (and image) with the button's padding.</summary>
        public Size CalcBestSize()
        {
            Size text = TextRenderer.MeasureText(Text, Font);
            int width = text.Width + 20 + (Image != null ? Image.Width + 4 : 0);
            int height = Math.Max(text.Height, Image != null ? Image.Height : 0) + 10;
            return new Size(width, height);
        }
    }

    /// <summary>A check box; the Radio check style draws a radio button and unchecks its siblings of the same RadioGroupIndex.</summary>
    public class CheckEdit : CheckBox
    {
        private readonly RepositoryItemCheckEdit properties;
        private SuperToolTip superTip;
        private ToolTip toolTip;
        private string tip;

        public CheckEdit()
        {
            properties = new RepositoryItemCheckEdit();
            properties.OwnerEdit = this;
            properties.Caption = "";
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemCheckEdit Properties { get { return properties; } }
        public UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        /// <summary>
        /// Stored only; the editor takes nothing from it, unlike DevExpress, where an assigned
        /// style controller supplies the editor's appearance and look-and-feel.
        /// </summary>
        public IStyleController StyleController { get; set; }
        public bool AutoSizeInLayoutControl { get; set; }
        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return Checked; }
            set { Checked = value is bool ? (bool)value : value != null && value != DBNull.Value && Convert.ToBoolean(value); }
        }

        public string ToolTip
        {
            get { return tip; }
            set { tip = value; Appearances.SetTip(this, ref toolTip, value); }
        }

        public SuperToolTip SuperTip
        {
            get { return superTip; }
            set { superTip = value; Appearances.SetTip(this, ref toolTip, value == null ? null : value.ToString()); }
        }

        internal void ApplyProperties()
        {
            base.Text = properties.Caption;
            AutoSize = properties.AutoWidth;
            Invalidate();
        }

        public override string Text
        {
            get { return properties.Caption; }
            set { properties.Caption = value; }
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && properties.IsRadio && Parent != null)
                foreach (Control sibling in Parent.Controls)
                {
                    CheckEdit other = sibling as CheckEdit;
                    if (other != null && other != this && other.properties.IsRadio && other.properties.RadioGroupIndex == properties.RadioGroupIndex)
                        other.Checked = false;
                }
            base.OnCheckedChanged(e);
            EditValueChanged?.Invoke(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (properties.ReadOnly)
                return;
            // A radio button stays checked when clicked again.
            if (properties.IsRadio && Checked)
                return;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!properties.IsRadio)
            {
                base.OnPaint(e);
                return;
            }
            e.Graphics.Clear(Parent != null && BackColor == Color.Transparent ? Parent.BackColor : BackColor);
            int box = 13;
            int top = (Height - box) / 2;
            ControlPaint.DrawRadioButton(e.Graphics, 0, top, box, box, (Checked ? ButtonState.Checked : ButtonState.Normal) | (Enabled ? 0 : ButtonState.Inactive));
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(box + 4, 0, Width - box - 4, Height), Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private BorderStyles borderStyle = BorderStyles.Default;

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None
                    : value == BorderStyles.Simple || value == BorderStyles.Flat || value == BorderStyles.UltraFlat ? System.Windows.Forms.BorderStyle.FixedSingle
                    : System.Windows.Forms.BorderStyle.Fixed3D;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Appearance.BackColor.IsEmpty || !Appearance.Options.UseBackColor)
                base.OnPaintBackground(e);
            else
                Appearance.DrawBackground(new Utils.Drawing.GraphicsCache(e.Graphics), ClientRectangle);
        }
    }

    /// <summary>Something an editor takes its style from (a style controller or a layout control).</summary>
    public interface IStyleController
    {
    }

    /// <summary>Holds shared look-and-feel for editors; nothing is drawn from it here.</summary>
    public class StyleController : Component, IStyleController
    {
        public StyleController() { }
        public StyleController(IContainer container) { container.Add(this); }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
    public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Flat, HotFlat, UltraFlat, Simple, Office2003, Style3D }
    /// <summary>Check-box styles; the code combines them with |, and a combination holding Radio draws a radio button.</summary>
    [Flags]
    public enum CheckStyles
    {
        Standard = 0, Radio = 1, UserDefined = 2, Default = 4, UserChecked = 8, UserUnChecked = 16, UserGrayed = 32,
        DisabledDefault = 64, DisabledChecked = 128, DisabledUnChecked = 256, DisabledGrayed = 512, DisabledDefined = 1024
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings object an editor's Properties returns; changes are pushed to the owning editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { OnPropertiesChanged(); }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// The disabled, focused and read-only appearances are never applied in this stub;
        /// DevExpress editors switch to them in those states.
        /// </summary>
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public BorderStyles BorderStyle { get; set; }
        public object Tag { get; set; }

        private bool readOnly;
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }

        /// <summary>Raised when an editor that uses this item changes its value.</summary>
        public event EventHandler EditValueChanged;
        internal void RaiseEditValueChanged(object editor) { EditValueChanged?.Invoke(editor, EventArgs.Empty); }

        internal Control OwnerEdit { get; set; }

        protected virtual void OnPropertiesChanged() { }

        /// <summary>A new editor of this kind that uses this item's settings (for in-place editing), or null.</summary>
        internal virtual BaseEdit CreateEditor() { return null; }

        /// <summary>The text an editor of this kind shows for a value.</summary>
        public virtual string GetDisplayText(object editValue) { return editValue == null ? "" : editValue.ToString(); }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string caption = "";
        private bool autoWidth;
        private CheckStyles checkStyle = CheckStyles.Standard;

        public string Caption { get { return caption; } set { caption = value ?? ""; OnPropertiesChanged(); } }
        public bool AutoWidth { get { return autoWidth; } set { autoWidth = value; OnPropertiesChanged(); } }
        public CheckStyles CheckStyle { get { return checkStyle; } set { checkStyle = value; OnPropertiesChanged(); } }
        public int RadioGroupIndex { get; set; } = -1;
        internal bool IsRadio { get { return (checkStyle & CheckStyles.Radio) == CheckStyles.Radio; } }

        protected override void OnPropertiesChanged()
        {
            (OwnerEdit as CheckEdit)?.ApplyProperties();
        }
    }
}
