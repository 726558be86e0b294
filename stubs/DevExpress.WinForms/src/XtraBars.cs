// Stand-in for DevExpress.XtraBars and XtraBars.Ribbon (not served by any registry): bar items shown through
// System.Windows.Forms tool strips. The ribbon is a strip with the application button (its menu), the quick-access
// toolbar and page-header items; the status bar a strip of static, edit and button items; popup menus are context
// menu strips. Clicking an item raises its ItemClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarItemPaintStyle { Standard, Caption, CaptionGlyph, CaptionInMenu }

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }
        public BarShortcut(Shortcut shortcut) { Key = (Keys)shortcut; }
        public Keys Key { get; private set; }
        public static readonly BarShortcut Empty = new BarShortcut(Keys.None);
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>An item shown by links in bars, menus and the status bar.</summary>
    public class BarItem : Component
    {
        private string caption = "";
        private bool enabled = true;
        private BarItemVisibility visibility = BarItemVisibility.Always;
        private string hint = "";
        internal readonly List<ToolStripItem> views = new List<ToolStripItem>();

        public event ItemClickEventHandler ItemClick;

        public string Name { get; set; } = "";
        public int Id { get; set; } = -1;
        public string Description { get; set; } = "";
        public int ImageIndex { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;
        public Image Glyph { get; set; }
        public Image LargeGlyph { get; set; }
        public BarShortcut ItemShortcut { get; set; } = BarShortcut.Empty;
        public SuperToolTip SuperTip { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }
        public BarItemPaintStyle PaintStyle { get; set; }
        public object Tag { get; set; }
        public BarManager Manager { get; set; }
        public List<BarItemLink> Links { get; } = new List<BarItemLink>();

        public string Caption { get { return caption; } set { caption = value ?? ""; Update(); } }
        public string Hint { get { return hint; } set { hint = value ?? ""; Update(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Update(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; Update(); } }

        internal bool IsVisible { get { return visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime; } }

        public void PerformClick() { OnClick(Links.FirstOrDefault()); }

        protected internal virtual void OnClick(BarItemLink link)
        {
            if (enabled)
                ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }

        /// <summary>Pushes caption, state and tip to the strip items that show this item.</summary>
        protected void Update()
        {
            foreach (ToolStripItem view in views.ToArray())
            {
                if (view.IsDisposed) { views.Remove(view); continue; }
                ApplyTo(view);
            }
        }

        internal virtual void ApplyTo(ToolStripItem view)
        {
            if (!(view is ToolStripControlHost))
                view.Text = caption;
            view.Enabled = enabled;
            view.Visible = IsVisible;
            view.ToolTipText = SuperTip != null && SuperTip.Items.Count > 0 ? SuperTip.ToString() : hint;
            view.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
        }

        internal Image ImageOf(object images, int index, Image glyph)
        {
            return glyph ?? ImageCollection.GetImageListImage(images, index);
        }

        /// <summary>A strip item for one link of this item, in a bar (toolbar, status bar) or a menu.</summary>
        internal virtual ToolStripItem CreateView(BarItemLink link, bool inMenu, object images)
        {
            ToolStripItem view = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            view.Image = ImageOf(images, ImageIndex, Glyph);
            // Only menu views get the shortcut keys; toolbar and status-bar views ignore
            // ItemShortcut. In DevExpress the bar manager handles an item's shortcut wherever the
            // item is linked.
            if (inMenu && ItemShortcut.Key != Keys.None)
                ((ToolStripMenuItem)view).ShortcutKeys = ItemShortcut.Key;
            view.Click += (s, e) => OnClick(link);
            return Track(view);
        }

        internal ToolStripItem Track(ToolStripItem view)
        {
            views.Add(view);
            view.Disposed += (s, e) => views.Remove(view);
            ApplyTo(view);
            return view;
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; }
        public BarButtonItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) { ImageIndex = imageIndex; }

        /// <summary>
        /// Down, ButtonStyle, ActAsDropDown and DropDownControl are stored but no view reads them.
        /// So a button never shows as pressed and never opens its drop-down menu here, unlike in
        /// DevExpress.
        /// </summary>
        public bool Down { get; set; }
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        public PopupMenu DropDownControl { get; set; }
    }

    public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }

    public class BarCheckItem : BarItem
    {
        private bool isChecked;
        public event ItemClickEventHandler CheckedChanged;

        public bool Checked
        {
            get { return isChecked; }
            // CheckedChanged is raised on every assignment, even when the value is the same.
            // DevExpress raises it only when the checked state actually changes.
            set { isChecked = value; Update(); CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null)); }
        }

        protected internal override void OnClick(BarItemLink link) { Checked = !Checked; base.OnClick(link); }

        internal override void ApplyTo(ToolStripItem view)
        {
            base.ApplyTo(view);
            if (view is ToolStripMenuItem) ((ToolStripMenuItem)view).Checked = isChecked;
            if (view is ToolStripButton) ((ToolStripButton)view).Checked = isChecked;
        }
    }

    public class BarStaticItem : BarItem
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int LeftIndent { get; set; }
        public int RightIndent { get; set; }
        public StringAlignment TextAlignment { get; set; } = StringAlignment.Center;
        public bool AutoSize { get; set; } = true;
        public int Width { get; set; }

        internal override ToolStripItem CreateView(BarItemLink link, bool inMenu, object images)
        {
            if (inMenu)
                return base.CreateView(link, true, images);
            ToolStripLabel view = new ToolStripLabel { Image = ImageOf(images, ImageIndex, Glyph ?? Appearance.Image) };
            view.Padding = new Padding(LeftIndent, 0, RightIndent, 0);
            view.TextAlign = TextAlignment == StringAlignment.Near ? ContentAlignment.MiddleLeft : TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter;
            if (Appearance.HasFontValue)
                view.Font = Appearance.Font;
            if (!Appearance.ForeColor.IsEmpty)
                view.ForeColor = Appearance.ForeColor;
            view.Click += (s, e) => OnClick(link);
            return Track(view);
        }
    }

    /// <summary>Hosts an editor in a bar; a marquee progress bar item shows a running ToolStripProgressBar.</summary>
    public class BarEditItem : BarItem
    {
        private object editValue;

        public RepositoryItem Edit { get; set; }
        public int Width { get; set; } = 100;
        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return editValue; }
            set { editValue = value; Update(); EditValueChanged?.Invoke(this, EventArgs.Empty); }
        }

        internal override void ApplyTo(ToolStripItem view)
        {
            base.ApplyTo(view);
            ToolStripProgressBar bar = view as ToolStripProgressBar;
            if (bar != null && !(Edit is RepositoryItemMarqueeProgressBar) && editValue != null)
            {
                int value;
                if (int.TryParse(editValue.ToString(), out value))
                    bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, value));
            }
            ToolStripTextBox text = view as ToolStripTextBox;
            if (text != null)
                text.Text = editValue == null ? "" : editValue.ToString();
        }

        internal override ToolStripItem CreateView(BarItemLink link, bool inMenu, object images)
        {
            ToolStripItem view;
            if (Edit is RepositoryItemMarqueeProgressBar)
                view = new ToolStripProgressBar { Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = ((RepositoryItemMarqueeProgressBar)Edit).MarqueeAnimationSpeed };
            else if (Edit is RepositoryItemProgressBar)
                view = new ToolStripProgressBar { Minimum = ((RepositoryItemProgressBar)Edit).Minimum, Maximum = ((RepositoryItemProgressBar)Edit).Maximum };
            else
                view = new ToolStripTextBox();
            view.AutoSize = false;
            view.Width = Width;
            return Track(view);
        }
    }

    /// <summary>A menu item that opens its own links.</summary>
    public class BarSubItem : BarItem
    {
        public BarSubItem() { ItemLinks = new BarItemLinkCollection(this); }
        public BarSubItem(BarManager manager, string caption) : this() { Manager = manager; Caption = caption; }

        public BarItemLinkCollection ItemLinks { get; private set; }
        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (BarItem item in items) ItemLinks.Add(item); }
        public void ClearLinks() { ItemLinks.Clear(); }

        internal override ToolStripItem CreateView(BarItemLink link, bool inMenu, object images)
        {
            ToolStripItem view = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            view.Image = ImageOf(images, ImageIndex, Glyph);
            ToolStripDropDownItem dropDown = (ToolStripDropDownItem)view;
            dropDown.DropDownOpening += (s, e) => BarItemLinkCollection.Fill(dropDown.DropDownItems, ItemLinks, images);
            dropDown.DropDownItems.Add(new ToolStripMenuItem());
            return Track(view);
        }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item, object owner) { Item = item; LinkedObject = owner; }
        public BarItem Item { get; private set; }
        public object LinkedObject { get; private set; }
        public bool BeginGroup { get; set; }
        public string Caption { get { return Item.Caption; } }
        public bool Visible { get { return Item.IsVisible; } }
        public bool Enabled { get { return Item.Enabled; } }

        /// <summary>Takes the link off its item.</summary>
        public void Dispose() { Item.Links.Remove(this); }
    }

    public class BarItemLinkCollection : IEnumerable<BarItemLink>, IEnumerable
    {
        private readonly List<BarItemLink> links = new List<BarItemLink>();
        private readonly object owner;

        public event EventHandler CollectionChanged;

        internal BarItemLinkCollection(object owner) { this.owner = owner; }

        public int Count { get { return links.Count; } }
        public BarItemLink this[int index] { get { return links[index]; } }

        public BarItemLink Add(BarItem item) { return Add(item, false); }

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            BarItemLink link = new BarItemLink(item, owner) { BeginGroup = beginGroup };
            item.Links.Add(link);
            links.Add(link);
            CollectionChanged?.Invoke(this, EventArgs.Empty);
            return link;
        }

        public void Remove(BarItemLink link)
        {
            if (links.Remove(link))
            {
                link.Item.Links.Remove(link);
                CollectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Clear()
        {
            foreach (BarItemLink link in links)
                link.Item.Links.Remove(link);
            links.Clear();
            CollectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<BarItemLink> GetEnumerator() { return links.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return links.GetEnumerator(); }

        /// <summary>Fills a menu with the links' items, separators before the links that begin a group.</summary>
        internal static void Fill(ToolStripItemCollection target, IEnumerable<BarItemLink> links, object images)
        {
            foreach (ToolStripItem old in target.Cast<ToolStripItem>().ToArray())
                old.Dispose();
            target.Clear();
            foreach (BarItemLink link in links)
            {
                if (link.BeginGroup && target.Count > 0)
                    target.Add(new ToolStripSeparator());
                target.Add(link.Item.CreateView(link, true, images));
            }
        }
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager() { }
        public BarManager(IContainer container) { container.Add(this); }

        public bool DockingEnabled { get; set; } = true;
        public Control Form { get; set; }
        public int MaxItemId { get; set; }
        public object Images { get; set; }
        public object LargeImages { get; set; }
        public List<BarItem> Items { get; } = new List<BarItem>();
        public ToolTipController ToolTipController { get; set; }
        /// <summary>
        /// BeginInit and EndInit do nothing, and Form, DockingEnabled and Items are never used to
        /// build bars. Items appear only through the ribbon, the status bar and popup menus,
        /// whereas a DevExpress BarManager builds its bars on Form.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarAndDockingController : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class DefaultBarAndDockingController : Component
    {
        public DefaultBarAndDockingController() { }
        public DefaultBarAndDockingController(IContainer container) { container.Add(this); }

        private static readonly BarAndDockingController controller = new BarAndDockingController();
        public BarAndDockingController Controller { get { return controller; } }
    }

    /// <summary>A context menu of bar items, shown at a screen point.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private ContextMenuStrip strip;

        public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); }
        public PopupMenu(IContainer container) : this() { container.Add(this); }
        public PopupMenu(BarManager manager) : this() { Manager = manager; }

        public event CancelEventHandler BeforePopup;
        public event EventHandler CloseUp;
        public event EventHandler Popup;

        public BarItemLinkCollection ItemLinks { get; private set; }
        public BarManager Manager { get; set; }
        public RibbonControl Ribbon { get; set; }
        public string Name { get; set; } = "";
        public bool Visible { get { return strip != null && strip.Visible; } }

        public BarItemLink AddItem(BarItem item) { return ItemLinks.Add(item); }
        public void AddItems(BarItem[] items) { foreach (BarItem item in items) ItemLinks.Add(item); }
        public void ClearLinks() { ItemLinks.Clear(); }

        internal object Images { get { return Ribbon != null ? Ribbon.Images : Manager != null ? Manager.Images : null; } }

        public void ShowPopup(Point screenPoint)
        {
            CancelEventArgs args = new CancelEventArgs();
            BeforePopup?.Invoke(this, args);
            if (args.Cancel)
                return;
            if (strip == null)
            {
                strip = new ContextMenuStrip();
                strip.Closed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
            }
            BarItemLinkCollection.Fill(strip.Items, ItemLinks.Where(l => l.Visible), Images);
            strip.Show(screenPoint);
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public void HidePopup() { strip?.Close(); }

        internal ContextMenuStrip Strip(object images)
        {
            if (strip == null)
                strip = new ContextMenuStrip();
            strip.Opening += (s, e) => BarItemLinkCollection.Fill(strip.Items, ItemLinks.Where(l => l.Visible), images);
            return strip;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) strip?.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public class ApplicationMenu : PopupMenu
    {
        public ApplicationMenu() { }
        public ApplicationMenu(IContainer container) : base(container) { }
        public bool ShowRightPane { get; set; }
    }

    public class RibbonQuickAccessToolbar
    {
        internal RibbonQuickAccessToolbar(RibbonControl ribbon) { ItemLinks = new BarItemLinkCollection(ribbon); }
        public BarItemLinkCollection ItemLinks { get; private set; }
    }

    public class RibbonExpandCollapseItem : BarItem
    {
    }

    public class RibbonBarItems : List<BarItem>
    {
        public new void AddRange(IEnumerable<BarItem> items) { base.AddRange(items); }
    }

    /// <summary>The ribbon: a strip with the application button and its menu, the quick-access toolbar and the
    /// page-header items on the right.</summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        private readonly ToolStrip strip = new ToolStrip();
        private readonly ToolStripDropDownButton applicationButton = new ToolStripDropDownButton();
        private readonly Dictionary<Control, PopupMenu> contextMenus = new Dictionary<Control, PopupMenu>();
        private int initCount;
        private Image applicationIcon;
        private RibbonStatusBar statusBar;

        public RibbonControl()
        {
            Toolbar = new RibbonQuickAccessToolbar(this);
            PageHeaderItemLinks = new BarItemLinkCollection(this);
            Toolbar.ItemLinks.CollectionChanged += (s, e) => Rebuild();
            PageHeaderItemLinks.CollectionChanged += (s, e) => Rebuild();
            ExpandCollapseItem = new RibbonExpandCollapseItem { Visibility = BarItemVisibility.Never };
            strip.Dock = DockStyle.Fill;
            strip.GripStyle = ToolStripGripStyle.Hidden;
            strip.ImageScalingSize = new Size(24, 24);
            applicationButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            applicationButton.ShowDropDownArrow = false;
            applicationButton.DropDownOpening += (s, e) => FillApplicationMenu();
            applicationButton.DropDownItems.Add(new ToolStripMenuItem());
            Controls.Add(strip);
            Dock = DockStyle.Top;
            Height = 48;
        }

        public PopupMenu ApplicationButtonDropDownControl { get; set; }
        /// <summary>
        /// This ribbon has no pages or groups. ApplicationButtonKeyTip, LookAndFeel,
        /// RepositoryItems and ShowPageHeadersMode are stored but nothing here reads them. Only the
        /// application button, the quick-access toolbar and the page-header links are shown.
        /// </summary>
        public string ApplicationButtonKeyTip { get; set; }
        public RibbonExpandCollapseItem ExpandCollapseItem { get; private set; }
        public object Images { get; set; }
        public object LargeImages { get; set; }
        public RibbonBarItems Items { get; } = new RibbonBarItems();
        public int MaxItemId { get; set; }
        public BarItemLinkCollection PageHeaderItemLinks { get; private set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public RibbonQuickAccessToolbar Toolbar { get; private set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public ToolTipController ToolTipController { get; set; }
        public bool ShowPageHeadersMode { get; set; }

        public RibbonStatusBar StatusBar
        {
            get { return statusBar; }
            set { statusBar = value; if (value != null && value.Ribbon != this) value.Ribbon = this; }
        }

        public Image ApplicationIcon
        {
            get { return applicationIcon; }
            set { applicationIcon = value; applicationButton.Image = value; }
        }

        /// <summary>Right-clicking the control opens the menu.</summary>
        public void SetPopupContextMenu(Control control, PopupMenu menu)
        {
            if (contextMenus.ContainsKey(control))
                control.MouseUp -= ContextMouseUp;
            if (menu == null) { contextMenus.Remove(control); return; }
            contextMenus[control] = menu;
            control.MouseUp += ContextMouseUp;
        }

        public PopupMenu GetPopupContextMenu(Control control)
        {
            PopupMenu menu;
            return contextMenus.TryGetValue(control, out menu) ? menu : null;
        }

        private void ContextMouseUp(object sender, MouseEventArgs e)
        {
            PopupMenu menu;
            if (e.Button == MouseButtons.Right && contextMenus.TryGetValue((Control)sender, out menu))
            {
                if (menu.Ribbon == null) menu.Ribbon = this;
                menu.ShowPopup(((Control)sender).PointToScreen(e.Location));
            }
        }

        private void FillApplicationMenu()
        {
            PopupMenu menu = ApplicationButtonDropDownControl;
            BarItemLinkCollection.Fill(applicationButton.DropDownItems, menu == null ? Enumerable.Empty<BarItemLink>() : menu.ItemLinks.Where(l => l.Visible), Images);
        }

        public void BeginInit() { initCount++; }
        public void EndInit() { if (initCount > 0) initCount--; Rebuild(); }

        internal void Rebuild()
        {
            if (initCount > 0)
                return;
            foreach (ToolStripItem item in strip.Items.Cast<ToolStripItem>().Where(i => i != applicationButton).ToArray())
                item.Dispose();
            strip.Items.Clear();
            strip.Items.Add(applicationButton);
            foreach (BarItemLink link in Toolbar.ItemLinks)
                AddLink(link, ToolStripItemAlignment.Left);
            foreach (BarItemLink link in PageHeaderItemLinks)
                AddLink(link, ToolStripItemAlignment.Right);
        }

        private void AddLink(BarItemLink link, ToolStripItemAlignment alignment)
        {
            if (link.BeginGroup)
                strip.Items.Add(new ToolStripSeparator { Alignment = alignment });
            ToolStripItem view = link.Item.CreateView(link, false, Images);
            if (view.Image != null)
                view.DisplayStyle = ToolStripItemDisplayStyle.Image;
            view.Alignment = alignment;
            strip.Items.Add(view);
        }
    }

    /// <summary>The status bar: a strip of the ribbon's items (right-aligned items on the right).</summary>
    public class RibbonStatusBar : Control
    {
        private readonly ToolStrip strip = new ToolStrip();

        public RibbonStatusBar()
        {
            ItemLinks = new BarItemLinkCollection(this);
            ItemLinks.CollectionChanged += (s, e) => Rebuild();
            strip.Dock = DockStyle.Fill;
            strip.GripStyle = ToolStripGripStyle.Hidden;
            strip.RenderMode = ToolStripRenderMode.System;
            Controls.Add(strip);
            Dock = DockStyle.Bottom;
            Height = 23;
        }

        public BarItemLinkCollection ItemLinks { get; private set; }
        public RibbonControl Ribbon { get; set; }

        private void Rebuild()
        {
            foreach (ToolStripItem item in strip.Items.Cast<ToolStripItem>().ToArray())
                item.Dispose();
            strip.Items.Clear();
            foreach (BarItemLink link in ItemLinks)
            {
                if (link.BeginGroup)
                    strip.Items.Add(new ToolStripSeparator());
                ToolStripItem view = link.Item.CreateView(link, false, Ribbon == null ? null : Ribbon.Images);
                strip.Items.Add(view);
            }
        }
    }

    /// <summary>A form with a ribbon at the top and a status bar at the bottom.</summary>
    public class RibbonForm : XtraEditors.XtraForm
    {
        private RibbonControl ribbon;
        private RibbonStatusBar statusBar;

        public RibbonControl Ribbon
        {
            get { return ribbon; }
            set { ribbon = value; if (value != null && !Controls.Contains(value)) Controls.Add(value); }
        }

        public RibbonStatusBar StatusBar
        {
            get { return statusBar; }
            set { statusBar = value; if (value != null && !Controls.Contains(value)) Controls.Add(value); }
        }
    }
}
