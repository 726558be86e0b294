// Stand-in for DevExpress.XtraTab, DevExpress.XtraLayout and the DXErrorProvider (not served by any registry),
// on plain System.Windows.Forms: a tab control with a header strip (or none) and one visible page; a layout
// control that places each item's control in the item's rectangle (scaled to the control's size) with its label;
// an error provider that shows an icon and tip beside an editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    /// <summary>
    /// Tab, layout and error-provider controls drawn with plain Windows Forms. The tab control
    /// keeps its pages in a collection that also adds them as child controls. Each add, remove or
    /// PageVisible change goes through PagesChanged, which drops a removed selection, tries to
    /// select the first visible page when none is selected, and shows only the selected page below
    /// a header strip that the control paints and hit-tests itself. On each layout pass the layout
    /// control walks the root group and its nested groups and adds each item's control as a child.
    /// It sets each control's bounds from the item's rectangle, scaled by client size over the
    /// root's size, less room for the label it paints. The error provider keeps one text and type
    /// per control and shows a 16-pixel icon, from the GetErrorIcon event or a system icon, right
    /// of the control with the text as its tooltip.
    /// </summary>
    public enum TabButtons { None = 0, Prev = 1, Next = 2, Close = 4, Default = 8 }
    public enum TabButtonShowMode { Default, Always, WhenNeeded, Never }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; private set; }
        public XtraTabPage Page { get; private set; }
    }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class XtraTabPage : Panel
    {
        private bool pageEnabled = true;
        private bool pageVisible = true;
        private Image image;

        public XtraTabPage() { Dock = DockStyle.Fill; Visible = false; }

        public XtraTabControl TabControl { get { return Parent as XtraTabControl; } }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string Tooltip { get; set; }
        public Image Image { get { return image; } set { image = value; TabControl?.Invalidate(); } }
        public bool PageEnabled { get { return pageEnabled; } set { pageEnabled = value; Enabled = value; TabControl?.Invalidate(); } }
        public bool PageVisible { get { return pageVisible; } set { pageVisible = value; TabControl?.PagesChanged(); } }
        public override string Text { get { return base.Text; } set { base.Text = value; TabControl?.Invalidate(); } }
    }

    public class XtraTabPageCollection : IEnumerable<XtraTabPage>, IEnumerable
    {
        private readonly XtraTabControl owner;
        private readonly List<XtraTabPage> pages = new List<XtraTabPage>();

        internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }

        public int Count { get { return pages.Count; } }
        public XtraTabPage this[int index] { get { return pages[index]; } }

        public XtraTabPage Add(string text) { XtraTabPage page = new XtraTabPage { Text = text }; Add(page); return page; }

        public void Add(XtraTabPage page)
        {
            if (pages.Contains(page)) return;
            pages.Add(page);
            owner.Controls.Add(page);
            owner.PagesChanged();
        }

        public void AddRange(XtraTabPage[] range) { foreach (XtraTabPage page in range) Add(page); }
        public void Insert(int index, XtraTabPage page) { pages.Insert(index, page); owner.Controls.Add(page); owner.PagesChanged(); }

        public void Remove(XtraTabPage page)
        {
            if (!pages.Remove(page)) return;
            owner.Controls.Remove(page);
            owner.PagesChanged();
        }

        public void Clear() { foreach (XtraTabPage page in pages.ToArray()) Remove(page); }
        public bool Contains(XtraTabPage page) { return pages.Contains(page); }
        public int IndexOf(XtraTabPage page) { return pages.IndexOf(page); }
        public IEnumerator<XtraTabPage> GetEnumerator() { return pages.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return pages.GetEnumerator(); }
    }

    /// <summary>Pages with a header strip; only the selected page is visible.</summary>
    public class XtraTabControl : Control, ISupportInitialize
    {
        private XtraTabPage selected;
        private DefaultBoolean showTabHeader = DefaultBoolean.Default;
        private int updateCount;

        public XtraTabControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            TabPages = new XtraTabPageCollection(this);
        }

        public XtraTabPageCollection TabPages { get; private set; }
        /// <summary>
        /// LookAndFeel and Appearance are only stored in this stub and never affect painting,
        /// unlike DevExpress, where they set the control's skin and colors.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// HeaderButtons, HeaderButtonsShowMode and BorderStyle are only stored here: OnPaint draws
        /// no header buttons and no border, unlike DevExpress, where they show the tab header's
        /// previous, next and close buttons and the border.
        /// </summary>
        public TabButtons HeaderButtons { get; set; }
        public TabButtonShowMode HeaderButtonsShowMode { get; set; }
        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }

        public event TabPageChangedEventHandler SelectedPageChanged;
        public event TabPageChangingEventHandler SelectedPageChanging;

        public DefaultBoolean ShowTabHeader
        {
            get { return showTabHeader; }
            set { showTabHeader = value; PerformLayout(); Invalidate(); }
        }

        private int HeaderHeight { get { return showTabHeader == DefaultBoolean.False ? 0 : Font.Height + 10; } }

        public XtraTabPage SelectedTabPage
        {
            get { return selected; }
            set
            {
                if (value == selected || (value != null && !TabPages.Contains(value)))
                    return;
                TabPageChangingEventArgs changing = new TabPageChangingEventArgs(selected, value);
                SelectedPageChanging?.Invoke(this, changing);
                if (changing.Cancel)
                    return;
                XtraTabPage previous = selected;
                selected = value;
                foreach (XtraTabPage page in TabPages)
                    page.Visible = page == value;
                PerformLayout();
                Invalidate();
                SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, value));
            }
        }

        public int SelectedTabPageIndex
        {
            get { return selected == null ? -1 : TabPages.IndexOf(selected); }
            set { SelectedTabPage = value >= 0 && value < TabPages.Count ? TabPages[value] : null; }
        }

        internal void PagesChanged()
        {
            if (selected != null && !TabPages.Contains(selected))
                selected = null;
            if (selected == null && TabPages.Count > 0)
                SelectedTabPage = TabPages.FirstOrDefault(p => p.PageVisible);
            foreach (XtraTabPage page in TabPages)
                page.Visible = page == selected;
            PerformLayout();
            Invalidate();
        }

        public void BeginUpdate() { updateCount++; SuspendLayout(); }
        public void EndUpdate() { if (updateCount > 0) updateCount--; ResumeLayout(); PagesChanged(); }
        public void BeginInit() { }
        public void EndInit() { PagesChanged(); }

        public override Rectangle DisplayRectangle
        {
            get { Rectangle r = ClientRectangle; return new Rectangle(r.X, r.Y + HeaderHeight, r.Width, Math.Max(0, r.Height - HeaderHeight)); }
        }

        private IEnumerable<KeyValuePair<XtraTabPage, Rectangle>> Headers()
        {
            int x = 2;
            using (Graphics g = CreateGraphics())
                foreach (XtraTabPage page in TabPages)
                {
                    if (!page.PageVisible) continue;
                    int width = TextRenderer.MeasureText(g, page.Text, Font).Width + 16 + (page.Image != null ? 20 : 0);
                    yield return new KeyValuePair<XtraTabPage, Rectangle>(page, new Rectangle(x, 2, width, HeaderHeight - 2));
                    x += width;
                }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (HeaderHeight == 0)
                return;
            foreach (KeyValuePair<XtraTabPage, Rectangle> header in Headers())
            {
                Rectangle r = header.Value;
                bool isSelected = header.Key == selected;
                e.Graphics.FillRectangle(isSelected ? SystemBrushes.Window : SystemBrushes.Control, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width, r.Height - (isSelected ? 0 : 1));
                int x = r.X + 8;
                if (header.Key.Image != null)
                {
                    e.Graphics.DrawImage(header.Key.Image, new Rectangle(x, r.Y + (r.Height - 16) / 2, 16, 16));
                    x += 20;
                }
                TextRenderer.DrawText(e.Graphics, header.Key.Text, Font, new Rectangle(x, r.Y, r.Right - x, r.Height),
                    header.Key.PageEnabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, HeaderHeight, Width, HeaderHeight);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Y >= HeaderHeight)
                return;
            foreach (KeyValuePair<XtraTabPage, Rectangle> header in Headers().ToList())
                if (header.Value.Contains(e.Location) && header.Key.PageEnabled)
                    SelectedTabPage = header.Key;
        }
    }

    public class TabPageChangingEventArgs : TabPageChangedEventArgs
    {
        public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
        public bool Cancel { get; set; }
    }
    public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);
}

namespace DevExpress.XtraLayout
{
    using DevExpress.XtraLayout.Utils;

    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public class OptionsView
    {
        public bool AllowHotTrack { get; set; }
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class LayoutAppearanceCollection
    {
        public AppearanceObject DisabledLayoutGroupCaption { get; } = new AppearanceObject();
        public AppearanceObject DisabledLayoutItem { get; } = new AppearanceObject();
        public AppearanceObject Control { get; } = new AppearanceObject();
    }

    /// <summary>An item of the layout: its rectangle in the layout's coordinates.</summary>
    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string CustomizationFormText { get; set; } = "";
        public Point Location { get; set; }
        public Size Size { get; set; }
        public bool TextVisible { get; set; } = true;
        public bool AllowHotTrack { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public LayoutVisibility Visibility { get; set; }
        /// <summary>
        /// Padding and Spacing are ignored by this stub's layout, which always insets each cell by
        /// 2 pixels, unlike DevExpress, where they set the space around an item's control.
        /// </summary>
        public Padding Padding { get; set; } = new Padding(2);
        public Padding Spacing { get; set; }
        public LayoutControlGroup Parent { get; internal set; }
        public Rectangle Bounds { get { return new Rectangle(Location, Size); } }
        public AppearanceObject AppearanceItemCaption { get; } = new AppearanceObject();
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        /// <summary>
        /// MinSize, MaxSize and SizeConstraintsType are only stored here and never limit the scaled
        /// bounds, unlike DevExpress, where custom constraints bound an item's size.
        /// </summary>
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Locations TextLocation { get; set; }
        public Size TextSize { get; set; } = new Size(50, 20);
        public int TextToControlDistance { get; set; } = 5;
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
    }

    /// <summary>
    /// This stub's splitter does nothing at run time, unlike DevExpress, where dragging it resizes
    /// the neighbouring items.
    /// </summary>
    public class SplitterItem : BaseLayoutItem
    {
    }

    public class LayoutItemCollection : List<BaseLayoutItem>
    {
        private readonly LayoutControlGroup group;
        internal LayoutItemCollection(LayoutControlGroup group) { this.group = group; }
        public void AddRange(BaseLayoutItem[] items) { foreach (BaseLayoutItem item in items) { item.Parent = group; Add(item); } }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutControlGroup() { Items = new LayoutItemCollection(this); }
        public LayoutItemCollection Items { get; private set; }
        /// <summary>
        /// No group borders or captions are drawn in this stub whatever this is set to, unlike
        /// DevExpress, which draws them when it is true.
        /// </summary>
        public bool GroupBordersVisible { get; set; } = true;
        public bool EnableIndentsWithoutBorders { get; set; }
    }

    /// <summary>Places each item's control in its rectangle; the layout scales to the control's size.</summary>
    public class LayoutControl : Control, ISupportInitialize, XtraEditors.IStyleController
    {
        private LayoutControlGroup root = new LayoutControlGroup();

        public LayoutControl() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

        public LayoutControlGroup Root { get { return root; } set { root = value ?? new LayoutControlGroup(); PerformLayout(); } }
        /// <summary>
        /// Only stored in this stub; no customization menu is ever shown, unlike DevExpress, where
        /// a right click can open one.
        /// </summary>
        public bool AllowCustomizationMenu { get; set; }
        public OptionsView OptionsView { get; } = new OptionsView();
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public LayoutAppearanceCollection Appearance { get; } = new LayoutAppearanceCollection();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public void BeginInit() { }
        public void EndInit() { PerformLayout(); }

        private IEnumerable<BaseLayoutItem> AllItems(LayoutControlGroup group)
        {
            foreach (BaseLayoutItem item in group.Items)
            {
                yield return item;
                LayoutControlGroup inner = item as LayoutControlGroup;
                if (inner != null)
                    foreach (BaseLayoutItem child in AllItems(inner))
                        yield return child;
            }
        }

        private Rectangle Scale(Rectangle r)
        {
            Size design = root.Size;
            if (design.Width <= 0 || design.Height <= 0)
                return r;
            float sx = (float)ClientSize.Width / design.Width, sy = (float)ClientSize.Height / design.Height;
            return Rectangle.FromLTRB((int)(r.Left * sx), (int)(r.Top * sy), (int)(r.Right * sx), (int)(r.Bottom * sy));
        }

        private Rectangle ControlBounds(LayoutControlItem item, Rectangle cell)
        {
            cell = Rectangle.Inflate(cell, -2, -2);
            if (!item.TextVisible || item.Visibility == LayoutVisibility.Never)
                return cell;
            int text = item.TextSize.Width + item.TextToControlDistance;
            if (item.TextLocation == Locations.Top)
                return new Rectangle(cell.X, cell.Y + item.TextSize.Height, cell.Width, Math.Max(0, cell.Height - item.TextSize.Height));
            return new Rectangle(cell.X + text, cell.Y, Math.Max(0, cell.Width - text), cell.Height);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            foreach (LayoutControlItem item in AllItems(root).OfType<LayoutControlItem>())
            {
                if (item.Control == null)
                    continue;
                if (item.Control.Parent != this)
                    Controls.Add(item.Control);
                // Only Never hides a control in this stub, so OnlyInCustomization items stay
                // visible at run time, unlike DevExpress, which hides them outside customization.
                item.Control.Visible = item.Visibility != LayoutVisibility.Never;
                item.Control.Bounds = ControlBounds(item, Scale(item.Bounds));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (LayoutControlItem item in AllItems(root).OfType<LayoutControlItem>())
            {
                if (!item.TextVisible || item.Visibility == LayoutVisibility.Never || string.IsNullOrEmpty(item.Text))
                    continue;
                Rectangle cell = Rectangle.Inflate(Scale(item.Bounds), -2, -2);
                Rectangle label = item.TextLocation == Locations.Top ? new Rectangle(cell.X, cell.Y, cell.Width, item.TextSize.Height) : new Rectangle(cell.X, cell.Y, item.TextSize.Width, cell.Height);
                TextRenderer.DrawText(e.Graphics, item.Text, Font, label, Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }

    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }
        public Padding(int left, int right, int top, int bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public static implicit operator System.Windows.Forms.Padding(Padding p) { return new System.Windows.Forms.Padding(p.Left, p.Top, p.Right, p.Bottom); }
        public static implicit operator Padding(System.Windows.Forms.Padding p) { return new Padding(p.Left, p.Right, p.Top, p.Bottom); }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }

    public class GetErrorIconEventArgs : EventArgs
    {
        public GetErrorIconEventArgs(ErrorType errorType) { ErrorType = errorType; }
        public ErrorType ErrorType { get; private set; }
        public Image ErrorIcon { get; set; }
    }
    public delegate void GetErrorIconEventHandler(GetErrorIconEventArgs e);

    /// <summary>Shows an error icon with the error text as its tip beside a control.</summary>
    public class DXErrorProvider : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private readonly Dictionary<Control, PictureBox> icons = new Dictionary<Control, PictureBox>();
        private readonly Dictionary<Control, KeyValuePair<string, ErrorType>> errors = new Dictionary<Control, KeyValuePair<string, ErrorType>>();
        private ToolTip toolTip;

        public DXErrorProvider() { }
        public DXErrorProvider(IContainer container) { container.Add(this); }
        public DXErrorProvider(ContainerControl parent) { ContainerControl = parent; }

        public static event GetErrorIconEventHandler GetErrorIcon;

        public ContainerControl ContainerControl { get; set; }
        public bool HasErrors { get { return errors.Count > 0; } }

        public void SetError(Control control, string errorText) { SetError(control, errorText, ErrorType.Default); }

        public void SetError(Control control, string errorText, ErrorType errorType)
        {
            if (string.IsNullOrEmpty(errorText) || errorType == ErrorType.None)
            {
                RemoveError(control);
                return;
            }
            errors[control] = new KeyValuePair<string, ErrorType>(errorText, errorType);
            PictureBox icon;
            if (!icons.TryGetValue(control, out icon))
            {
                icon = new PictureBox { Size = new Size(16, 16), SizeMode = PictureBoxSizeMode.StretchImage, BackColor = Color.Transparent };
                icons[control] = icon;
            }
            icon.Image = IconFor(errorType);
            if (control.Parent != null && icon.Parent != control.Parent)
                control.Parent.Controls.Add(icon);
            icon.Location = new Point(control.Right + 2, control.Top + (control.Height - 16) / 2);
            icon.Visible = true;
            icon.BringToFront();
            if (toolTip == null) toolTip = new ToolTip();
            toolTip.SetToolTip(icon, errorText);
            toolTip.SetToolTip(control, errorText);
        }

        public string GetError(Control control)
        {
            KeyValuePair<string, ErrorType> error;
            return errors.TryGetValue(control, out error) ? error.Key : "";
        }

        public ErrorType GetErrorType(Control control)
        {
            KeyValuePair<string, ErrorType> error;
            return errors.TryGetValue(control, out error) ? error.Value : ErrorType.None;
        }

        private void RemoveError(Control control)
        {
            errors.Remove(control);
            PictureBox icon;
            if (icons.TryGetValue(control, out icon))
            {
                icon.Visible = false;
                toolTip?.SetToolTip(control, "");
            }
        }

        public void ClearErrors() { foreach (Control control in errors.Keys.ToArray()) RemoveError(control); }

        private static Image IconFor(ErrorType type)
        {
            GetErrorIconEventArgs args = new GetErrorIconEventArgs(type);
            GetErrorIcon?.Invoke(args);
            if (args.ErrorIcon != null)
                return args.ErrorIcon;
            Icon icon = type == ErrorType.Information ? SystemIcons.Information : type == ErrorType.Warning ? SystemIcons.Warning : SystemIcons.Error;
            return icon.ToBitmap();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (PictureBox icon in icons.Values) icon.Dispose();
                toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
