// Stand-in for DevExpress.XtraNavBar (not served by any registry): an explorer-bar style navigation bar drawn on
// a plain System.Windows.Forms control. Groups stack vertically with a caption that expands or collapses them;
// a group shows its item links (large or small icons with text) or hosts a control container; clicking a link
// selects it and raises LinkPressed and LinkClicked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraNavBar.ViewInfo;

namespace DevExpress.XtraNavBar
{
    /// <summary>
    /// Imitates the navigation bar with a single fixed look. NavBarViewInfo.Calc stacks the visible
    /// groups top to bottom in coordinates that ignore scrolling. LayoutChanged reruns Calc after
    /// group edits, element property changes and resizes, unless a BeginInit or BeginUpdate count
    /// is still open, and it also positions each control container. OnPaint and the mouse handlers
    /// work from that layout, shifting points by the scroll offset. A click on a caption toggles
    /// Expanded. Pressing a link raises LinkPressed, and LinkClicked follows only when the button
    /// is released over the same link.
    /// </summary>
    public enum NavBarGroupStyle { Default, SmallIconsText, LargeIconsText, SmallIconsList, LargeIconsList, ControlContainer }
    public enum NavBarImage { Default, Small, Large }
    [Flags]
    public enum NavBarDragDrop { None = 0, AllowDrag = 1, AllowDrop = 2, AllowOutsideDrop = 4, Default = 8 }
    public enum NavBarViewKind { Default, ExplorerBar, SideBar, NavigationPane }
    public enum SkinExplorerBarViewScrollStyle { Default, Buttons, ScrollBar }

    public class NavBarLinkEventArgs : EventArgs
    {
        public NavBarLinkEventArgs(NavBarItemLink link) { Link = link; }
        public NavBarItemLink Link { get; private set; }
    }
    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    public class NavBarGroupEventArgs : EventArgs
    {
        public NavBarGroupEventArgs(NavBarGroup group) { Group = group; }
        public NavBarGroup Group { get; private set; }
    }
    public delegate void NavBarGroupEventHandler(object sender, NavBarGroupEventArgs e);

    public class NavPaneOptions
    {
        public int ExpandedWidth { get; set; }
        public bool ShowOverflowPanel { get; set; } = true;
        public bool ShowSplitter { get; set; } = true;
        public bool ShowExpandButton { get; set; } = true;
    }

    public class NavElement : Component
    {
        private string caption = "";
        private bool visible = true;

        internal NavBarControl navBar;
        public NavBarControl NavBar { get { return navBar; } }
        public string Name { get; set; } = "";
        public string Hint { get; set; } = "";
        public object Tag { get; set; }
        public Image SmallImage { get; set; }
        public Image LargeImage { get; set; }
        public int SmallImageIndex { get; set; } = -1;
        public int LargeImageIndex { get; set; } = -1;
        public SuperToolTip SuperTip { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public string Caption { get { return caption; } set { caption = value ?? ""; Changed(); } }
        public bool Visible { get { return visible; } set { visible = value; Changed(); } }

        internal void Changed() { navBar?.LayoutChanged(); }
        public override string ToString() { return Caption; }
    }

    public class NavBarItem : NavElement
    {
        private bool enabled = true;

        public NavBarItem() { Links = new NavLinkCollection(this); }
        public NavBarItem(string caption) : this() { Caption = caption; }

        public event NavBarLinkEventHandler LinkClicked;
        public event NavBarLinkEventHandler LinkPressed;

        public NavLinkCollection Links { get; private set; }
        public bool Enabled { get { return enabled; } set { enabled = value; Changed(); } }
        public bool CanDrag { get; set; } = true;

        internal void RaiseLinkPressed(NavBarItemLink link) { LinkPressed?.Invoke(this, new NavBarLinkEventArgs(link)); }
        internal void RaiseLinkClicked(NavBarItemLink link) { LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link)); }
    }

    /// <summary>The links that show an item (one per group it is in).</summary>
    public class NavLinkCollection : List<NavBarItemLink>
    {
        internal NavLinkCollection(NavBarItem item) { Owner = item; }
        internal NavBarItem Owner { get; private set; }

        public new NavBarItemLink this[int index]
        {
            get
            {
                // An item not yet put in a group still has a link, as the code reads Links[0] to raise a click.
                while (Count <= index)
                    new NavBarItemLink(Owner);
                return base[index];
            }
        }
    }

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item)
        {
            Item = item;
            if (item != null)
                item.Links.Add(this);
        }

        public NavBarItem Item { get; private set; }
        public NavBarGroup Group { get; internal set; }
        public NavBarControl NavBar { get { return Group != null ? Group.NavBar : Item?.NavBar; } }
        public string Caption { get { return Item == null ? "" : Item.Caption; } }
        public bool Enabled { get { return Item == null || Item.Enabled; } }
        public bool Visible { get { return Item == null || Item.Visible; } }
        public Image GetImage() { return Item == null ? null : (Group != null && (Group.GroupStyle == NavBarGroupStyle.LargeIconsText || Group.GroupStyle == NavBarGroupStyle.LargeIconsList) ? Item.LargeImage ?? Item.SmallImage : Item.SmallImage ?? Item.LargeImage); }
        public void PerformClick() { NavBar?.ClickLink(this); }
    }

    public class NavLinkCollectionOfGroup : List<NavBarItemLink>
    {
        private readonly NavBarGroup group;
        internal NavLinkCollectionOfGroup(NavBarGroup group) { this.group = group; }

        public new NavBarItemLink Add(NavBarItemLink link) { link.Group = group; base.Add(link); group.Changed(); return link; }
        public NavBarItemLink Add(NavBarItem item) { NavBarItemLink link = item.Links.FirstOrDefault(l => l.Group == null) ?? new NavBarItemLink(item); return Add(link); }
        public void AddRange(NavBarItemLink[] links) { foreach (NavBarItemLink link in links) Add(link); }
        public new void Remove(NavBarItemLink link) { base.Remove(link); group.Changed(); }
        public new void Clear() { base.Clear(); group.Changed(); }
    }

    public class NavBarGroupControlContainer : Panel
    {
        public NavBarGroupControlContainer() { BackColor = SystemColors.Window; }
        internal NavBarGroup OwnerGroup { get; set; }
    }

    public class NavBarGroup : NavElement
    {
        private bool expanded = true;
        private NavBarGroupControlContainer container;

        public NavBarGroup() { ItemLinks = new NavLinkCollectionOfGroup(this); }
        public NavBarGroup(string caption) : this() { Caption = caption; }

        public NavLinkCollectionOfGroup ItemLinks { get; private set; }
        private NavBarGroupStyle groupStyle;
        private int groupClientHeight = 80;
        public NavBarGroupStyle GroupStyle { get { return groupStyle; } set { groupStyle = value; Changed(); } }
        public NavBarImage GroupCaptionUseImage { get; set; }
        public int GroupClientHeight { get { return groupClientHeight; } set { groupClientHeight = value; Changed(); } }
        public bool NavigationPaneVisible { get; set; } = true;
        public int SelectedLinkIndex { get; set; } = -1;
        public AppearanceObject AppearanceBackground { get; } = new AppearanceObject();

        public bool Expanded
        {
            get { return expanded; }
            set { if (expanded == value) return; expanded = value; Changed(); navBar?.RaiseGroupExpanded(this); }
        }

        public NavBarGroupControlContainer ControlContainer
        {
            get { return container; }
            set { container = value; if (value != null) value.OwnerGroup = this; Changed(); }
        }

        public NavBarItemLink AddItem() { NavBarItem item = new NavBarItem(); navBar?.Items.Add(item); return ItemLinks.Add(item); }
    }

    public class NavGroupCollection : List<NavBarGroup>
    {
        private readonly NavBarControl navBar;
        internal NavGroupCollection(NavBarControl navBar) { this.navBar = navBar; }

        public new NavBarGroup Add(NavBarGroup group) { group.navBar = navBar; base.Add(group); navBar.AttachContainer(group); navBar.LayoutChanged(); return group; }
        public NavBarGroup Add() { return Add(new NavBarGroup()); }
        public void AddRange(NavBarGroup[] groups) { foreach (NavBarGroup group in groups) Add(group); }
        public new void Remove(NavBarGroup group) { base.Remove(group); navBar.LayoutChanged(); }
        public new void Clear() { base.Clear(); navBar.LayoutChanged(); }
    }

    public class NavItemCollection : List<NavBarItem>
    {
        private readonly NavBarControl navBar;
        internal NavItemCollection(NavBarControl navBar) { this.navBar = navBar; }

        public new NavBarItem Add(NavBarItem item) { item.navBar = navBar; base.Add(item); return item; }
        public NavBarItem Add() { return Add(new NavBarItem()); }
        public void AddRange(NavBarItem[] items) { foreach (NavBarItem item in items) Add(item); }
    }

    /// <summary>The navigation bar.</summary>
    public class NavBarControl : ScrollableControl, ISupportInitialize
    {
        private const int CaptionHeight = 26;
        private readonly NavBarViewInfo viewInfo;
        private NavBarItemLink pressedLink;
        private NavBarItemLink hotLink;
        private NavBarItemLink selectedLink;
        private int updateCount;
        private ToolTip toolTip;

        public NavBarControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            Groups = new NavGroupCollection(this);
            Items = new NavItemCollection(this);
            viewInfo = new NavBarViewInfo(this);
            BackColor = Color.FromArgb(214, 223, 247);
            AutoScroll = true;
        }

        public NavGroupCollection Groups { get; private set; }
        public NavItemCollection Items { get; private set; }
        public NavPaneOptions OptionsNavPane { get; } = new NavPaneOptions();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public NavBarGroup ActiveGroup { get; set; }
        public bool AllowSelectedLink { get; set; }
        public string ContentButtonHint { get; set; }
        /// <summary>
        /// Nothing in this stub reads DragDropFlags, so links can never be dragged or dropped here,
        /// whereas DevExpress uses these flags to enable dragging links within and between groups.
        /// </summary>
        public NavBarDragDrop DragDropFlags { get; set; }
        public int LinkInterval { get; set; } = 2;
        /// <summary>
        /// PaintStyleKind is only stored; drawing always uses the same explorer-bar look, unlike
        /// DevExpress, where this value selects the view, such as SideBar or NavigationPane.
        /// </summary>
        public NavBarViewKind PaintStyleKind { get; set; }
        public SkinExplorerBarViewScrollStyle SkinExplorerBarViewScrollStyle { get; set; }
        public bool StoreDefaultPaintStyleName { get; set; }
        /// <summary>
        /// Assigning View changes nothing here, whereas in DevExpress a view registrator assigned
        /// to this property switches the control's painting style and skin.
        /// </summary>
        public object View { get; set; }
        /// <summary>
        /// SmallImages and LargeImages are never read, and GetImage ignores SmallImageIndex and
        /// LargeImageIndex, so only the SmallImage and LargeImage properties are drawn; DevExpress
        /// instead takes link images from these image lists by index.
        /// </summary>
        public object SmallImages { get; set; }
        public object LargeImages { get; set; }
        /// <summary>
        /// ToolTipController and SuperTip are ignored, and hovering a link shows its Hint through a
        /// plain WinForms ToolTip instead, whereas DevExpress displays hints and super tips through
        /// the controller.
        /// </summary>
        public ToolTipController ToolTipController { get; set; }

        public event NavBarLinkEventHandler LinkClicked;
        public event NavBarLinkEventHandler LinkPressed;
        public event NavBarLinkEventHandler SelectedLinkChanged;
        public event NavBarGroupEventHandler GroupExpanded;
        public event NavBarGroupEventHandler GroupCollapsed;
        public event CustomDrawNavBarElementEventHandler CustomDrawLink;
        public event CustomDrawNavBarElementEventHandler CustomDrawGroupCaption;

        public NavBarItemLink SelectedLink
        {
            get { return selectedLink; }
            set
            {
                if (selectedLink == value) return;
                selectedLink = value;
                if (value != null && value.Group != null)
                    value.Group.SelectedLinkIndex = value.Group.ItemLinks.IndexOf(value);
                Invalidate();
                SelectedLinkChanged?.Invoke(this, new NavBarLinkEventArgs(value));
            }
        }

        public void BeginInit() { updateCount++; }
        public void EndInit() { if (updateCount > 0) updateCount--; LayoutChanged(); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (updateCount > 0) updateCount--; LayoutChanged(); }

        internal void AttachContainer(NavBarGroup group)
        {
            if (group.ControlContainer != null && group.ControlContainer.Parent != this)
                Controls.Add(group.ControlContainer);
        }

        internal void RaiseGroupExpanded(NavBarGroup group)
        {
            if (group.Expanded) GroupExpanded?.Invoke(this, new NavBarGroupEventArgs(group));
            else GroupCollapsed?.Invoke(this, new NavBarGroupEventArgs(group));
        }

        protected override void OnControlAdded(ControlEventArgs e) { base.OnControlAdded(e); LayoutChanged(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); LayoutChanged(); }

        internal void LayoutChanged()
        {
            if (updateCount > 0 || IsDisposed)
                return;
            viewInfo.Calc();
            int offset = AutoScrollPosition.Y;
            foreach (NavBarGroup group in Groups)
            {
                if (group.ControlContainer == null)
                    continue;
                AttachContainer(group);
                NavGroupInfoArgs info = viewInfo.GetGroupInfo(group);
                bool show = info != null && group.Visible && group.Expanded;
                if (show)
                    group.ControlContainer.Bounds = new Rectangle(info.ClientInfoBounds.X, info.ClientInfoBounds.Y + offset, info.ClientInfoBounds.Width, info.ClientInfoBounds.Height);
                group.ControlContainer.Visible = show;
            }
            AutoScrollMinSize = new Size(0, viewInfo.TotalHeight);
            Invalidate();
        }

        internal int LinkHeight(NavBarGroup group)
        {
            bool large = group.GroupStyle == NavBarGroupStyle.LargeIconsText || group.GroupStyle == NavBarGroupStyle.LargeIconsList;
            return large ? 32 + Font.Height + 8 : Math.Max(16, Font.Height) + 6;
        }

        internal int CaptionBarHeight { get { return CaptionHeight; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(0, AutoScrollPosition.Y);
            GraphicsCache cache = new GraphicsCache(g);
            foreach (NavBarGroup group in Groups)
            {
                NavGroupInfoArgs info = viewInfo.GetGroupInfo(group);
                if (info == null)
                    continue;
                Rectangle caption = info.CaptionBounds;
                CustomDrawNavBarElementEventArgs captionArgs = new CustomDrawNavBarElementEventArgs(cache, info, group.GroupCaptionUseImage == NavBarImage.Large ? group.LargeImage : group.SmallImage, group.Appearance);
                CustomDrawGroupCaption?.Invoke(this, captionArgs);
                if (!captionArgs.Handled)
                {
                    using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(caption, Color.White, Color.FromArgb(199, 211, 247), 0f))
                        g.FillRectangle(brush, caption);
                    int x = caption.X + 6;
                    Image image = captionArgs.Image;
                    if (image != null)
                    {
                        int size = Math.Min(caption.Height - 4, 24);
                        g.DrawImage(image, new Rectangle(x, caption.Y + (caption.Height - size) / 2, size, size));
                        x += size + 4;
                    }
                    using (Font bold = new Font(Font, FontStyle.Bold))
                        TextRenderer.DrawText(g, group.Caption, bold, new Rectangle(x, caption.Y, caption.Right - x - 16, caption.Height), Color.FromArgb(33, 93, 198),
                            TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                    DrawChevron(g, new Rectangle(caption.Right - 16, caption.Y + caption.Height / 2 - 3, 8, 6), group.Expanded);
                }
                if (!group.Expanded || group.GroupStyle == NavBarGroupStyle.ControlContainer)
                    continue;
                g.FillRectangle(SystemBrushes.Window, info.ClientInfoBounds);
                foreach (NavLinkInfoArgs link in info.Links)
                    DrawLink(cache, group, link);
            }
        }

        private static void DrawChevron(Graphics g, Rectangle r, bool expanded)
        {
            Point[] points = expanded
                ? new[] { new Point(r.Left, r.Bottom), new Point(r.Left + r.Width / 2, r.Top), new Point(r.Right, r.Bottom) }
                : new[] { new Point(r.Left, r.Top), new Point(r.Left + r.Width / 2, r.Bottom), new Point(r.Right, r.Top) };
            using (Pen pen = new Pen(Color.FromArgb(33, 93, 198), 2))
                g.DrawLines(pen, points);
        }

        private void DrawLink(GraphicsCache cache, NavBarGroup group, NavLinkInfoArgs info)
        {
            NavBarItemLink link = info.Link;
            info.State = !link.Enabled ? ObjectState.Disabled : link == pressedLink ? ObjectState.Pressed : AllowSelectedLink && link == selectedLink ? ObjectState.Selected : link == hotLink ? ObjectState.Hot : ObjectState.Normal;
            Image image = link.GetImage();
            CustomDrawNavBarElementEventArgs args = new CustomDrawNavBarElementEventArgs(cache, info, image ?? new Bitmap(1, 1), link.Item.Appearance);
            CustomDrawLink?.Invoke(this, args);
            if (args.Handled)
                return;
            Graphics g = cache.Graphics;
            if (info.State == ObjectState.Selected || info.State == ObjectState.Pressed)
                g.FillRectangle(Brushes.LightSteelBlue, info.Bounds);
            if (image != null)
                g.DrawImage(image, info.ImageRectangle);
            Color color = !link.Enabled ? SystemColors.GrayText : info.State == ObjectState.Hot ? Color.FromArgb(66, 142, 255) : Color.FromArgb(33, 93, 198);
            Font font = info.State == ObjectState.Hot ? new Font(Font, FontStyle.Underline) : Font;
            bool large = group.GroupStyle == NavBarGroupStyle.LargeIconsText || group.GroupStyle == NavBarGroupStyle.LargeIconsList;
            TextRenderer.DrawText(g, link.Caption, font, info.CaptionRectangle, color,
                (large ? TextFormatFlags.HorizontalCenter | TextFormatFlags.Top : TextFormatFlags.VerticalCenter) | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        private Point Logical(Point p) { return new Point(p.X, p.Y - AutoScrollPosition.Y); }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            NavBarItemLink link = viewInfo.LinkAt(Logical(e.Location));
            if (link != hotLink)
            {
                hotLink = link;
                Cursor = link != null && link.Enabled ? Cursors.Hand : Cursors.Default;
                if (toolTip == null) toolTip = new ToolTip();
                toolTip.SetToolTip(this, link == null ? "" : link.Item.Hint ?? "");
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hotLink != null) { hotLink = null; Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Point p = Logical(e.Location);
            NavBarGroup group = viewInfo.GroupCaptionAt(p);
            if (group != null)
            {
                group.Expanded = !group.Expanded;
                return;
            }
            NavBarItemLink link = viewInfo.LinkAt(p);
            if (link != null && link.Enabled)
            {
                pressedLink = link;
                Invalidate();
                link.Item.RaiseLinkPressed(link);
                LinkPressed?.Invoke(this, new NavBarLinkEventArgs(link));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            NavBarItemLink link = pressedLink;
            pressedLink = null;
            Invalidate();
            if (link != null && link == viewInfo.LinkAt(Logical(e.Location)))
                ClickLink(link);
        }

        internal void ClickLink(NavBarItemLink link)
        {
            if (AllowSelectedLink)
                SelectedLink = link;
            link.Item.RaiseLinkClicked(link);
            LinkClicked?.Invoke(this, new NavBarLinkEventArgs(link));
        }
    }
}

namespace DevExpress.XtraNavBar.ViewInfo
{
    public class NavLinkInfoArgs : ObjectInfoArgs
    {
        internal NavLinkInfoArgs(NavBarItemLink link) { Link = link; }
        public NavBarItemLink Link { get; private set; }
        public Rectangle ImageRectangle { get; internal set; }
        public Rectangle CaptionRectangle { get; internal set; }
    }

    public class NavGroupInfoArgs : ObjectInfoArgs
    {
        internal NavGroupInfoArgs(NavBarGroup group) { Group = group; }
        public NavBarGroup Group { get; private set; }
        public Rectangle CaptionBounds { get; internal set; }
        public Rectangle ClientInfoBounds { get; internal set; }
        internal List<NavLinkInfoArgs> Links { get; } = new List<NavLinkInfoArgs>();
    }

    public class CustomDrawNavBarElementEventArgs : EventArgs
    {
        internal CustomDrawNavBarElementEventArgs(GraphicsCache cache, ObjectInfoArgs info, Image image, AppearanceObject appearance)
        { Cache = cache; ObjectInfo = info; Image = image; Appearance = appearance; info.Cache = cache; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public ObjectInfoArgs ObjectInfo { get; private set; }
        public Image Image { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public Rectangle RealBounds { get { return ObjectInfo.Bounds; } }
        public bool Handled { get; set; }
    }
    public delegate void CustomDrawNavBarElementEventHandler(object sender, CustomDrawNavBarElementEventArgs e);

    /// <summary>Where each group's caption, client area and links lie (scroll-independent).</summary>
    public class NavBarViewInfo
    {
        private readonly NavBarControl navBar;
        private readonly Dictionary<NavBarGroup, NavGroupInfoArgs> groups = new Dictionary<NavBarGroup, NavGroupInfoArgs>();

        internal NavBarViewInfo(NavBarControl navBar) { this.navBar = navBar; }

        internal int TotalHeight { get; private set; }

        public NavGroupInfoArgs GetGroupInfo(NavBarGroup group)
        {
            NavGroupInfoArgs info;
            return group != null && groups.TryGetValue(group, out info) ? info : null;
        }

        internal void Calc()
        {
            groups.Clear();
            const int margin = 8;
            int width = Math.Max(0, navBar.ClientSize.Width - 2 * margin - (navBar.VerticalScroll.Visible ? SystemInformation.VerticalScrollBarWidth : 0));
            int y = margin;
            foreach (NavBarGroup group in navBar.Groups)
            {
                if (!group.Visible)
                    continue;
                NavGroupInfoArgs info = new NavGroupInfoArgs(group);
                info.CaptionBounds = new Rectangle(margin, y, width, navBar.CaptionBarHeight);
                y += navBar.CaptionBarHeight;
                int clientHeight = 0;
                if (group.Expanded)
                {
                    if (group.GroupStyle == NavBarGroupStyle.ControlContainer)
                        clientHeight = group.GroupClientHeight;
                    else
                    {
                        int linkY = y + 4;
                        bool large = group.GroupStyle == NavBarGroupStyle.LargeIconsText || group.GroupStyle == NavBarGroupStyle.LargeIconsList;
                        foreach (NavBarItemLink link in group.ItemLinks)
                        {
                            if (!link.Visible)
                                continue;
                            int height = navBar.LinkHeight(group);
                            NavLinkInfoArgs linkInfo = new NavLinkInfoArgs(link) { Bounds = new Rectangle(margin + 2, linkY, width - 4, height) };
                            if (large)
                            {
                                linkInfo.ImageRectangle = new Rectangle(margin + (width - 32) / 2, linkY + 2, 32, 32);
                                linkInfo.CaptionRectangle = new Rectangle(margin + 2, linkY + 36, width - 4, height - 36);
                            }
                            else
                            {
                                linkInfo.ImageRectangle = new Rectangle(margin + 6, linkY + (height - 16) / 2, 16, 16);
                                linkInfo.CaptionRectangle = new Rectangle(margin + 26, linkY, width - 30, height);
                            }
                            info.Links.Add(linkInfo);
                            linkY += height + navBar.LinkInterval;
                        }
                        clientHeight = linkY - y + 4;
                    }
                }
                info.ClientInfoBounds = new Rectangle(margin, y, width, clientHeight);
                info.Bounds = new Rectangle(margin, info.CaptionBounds.Y, width, navBar.CaptionBarHeight + clientHeight);
                groups[group] = info;
                y += clientHeight + margin;
            }
            TotalHeight = y;
        }

        internal NavBarGroup GroupCaptionAt(Point p)
        {
            foreach (NavGroupInfoArgs info in groups.Values)
                if (info.CaptionBounds.Contains(p))
                    return info.Group;
            return null;
        }

        internal NavBarItemLink LinkAt(Point p)
        {
            foreach (NavGroupInfoArgs info in groups.Values)
                if (info.Group.Expanded)
                    foreach (NavLinkInfoArgs link in info.Links)
                        if (link.Bounds.Contains(p))
                            return link.Link;
            return null;
        }
    }

    /// <summary>Paint-style registrator the code hands to NavBarControl.View; the look is the same here.</summary>
    public class StandardSkinExplorerBarViewInfoRegistrator
    {
        public StandardSkinExplorerBarViewInfoRegistrator() { }
        public StandardSkinExplorerBarViewInfoRegistrator(string skinName) { SkinName = skinName; }
        public string SkinName { get; private set; }
    }
}
