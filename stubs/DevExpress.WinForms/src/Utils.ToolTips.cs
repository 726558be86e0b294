// Stand-in for DevExpress.Utils tool-tip controller and image collection (not served by any registry): hints
// shown through a System.Windows.Forms.ToolTip; images drawn from an ImageList or a list of images.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object obj, string text) { Object = obj; Text = text; }
        public ToolTipControlInfo(object obj, string text, string title) { Object = obj; Text = text; Title = title; }

        public object Object { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public SuperToolTip SuperTip { get; set; }

        internal string DisplayText
        {
            get
            {
                if (SuperTip != null && SuperTip.Items.Count > 0) return SuperTip.ToString();
                return string.IsNullOrEmpty(Title) ? Text : Title + Environment.NewLine + Text;
            }
        }
    }

    /// <summary>A control that tells the tool-tip controller which object lies under the mouse.</summary>
    public interface IToolTipControlClient
    {
        ToolTipControlInfo GetObjectInfo(Point point);
        bool ShowToolTips { get; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object selectedObject, ToolTipControlInfo info, Point controlMousePosition)
        { SelectedControl = control; SelectedObject = selectedObject; Info = info; ControlMousePosition = controlMousePosition; }
        public Control SelectedControl { get; private set; }
        public object SelectedObject { get; private set; }
        public ToolTipControlInfo Info { get; set; }
        public Point ControlMousePosition { get; private set; }
    }
    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    public enum ToolTipType { Default, Standard, SuperTip }

    /// <summary>Shows hints for the controls that use it: for each mouse move it asks GetActiveObjectInfo what to show.</summary>
    public class ToolTipController : Component
    {
        private static ToolTipController defaultController;
        private readonly Dictionary<Control, SuperToolTip> superTips = new Dictionary<Control, SuperToolTip>();
        private ToolTip toolTip;
        private Control shownOn;
        private object shownObject;
        private Form hintForm;

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container.Add(this); }

        public static ToolTipController DefaultController
        {
            get { return defaultController ?? (defaultController = new ToolTipController()); }
        }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public bool Active { get; set; } = true;
        public int InitialDelay { get; set; } = 500;
        public int AutoPopDelay { get; set; } = 5000;
        /// <summary>
        /// AllowHtmlText, ToolTipType and Appearance are stored but never read in this stub, so
        /// every hint appears as a plain system tool tip. DevExpress uses these settings to format
        /// and draw the hint.
        /// </summary>
        public bool AllowHtmlText { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public SuperToolTip GetSuperTip(Control control)
        {
            SuperToolTip tip;
            return control != null && superTips.TryGetValue(control, out tip) ? tip : null;
        }

        /// <summary>
        /// This stub only keeps the super tip in the table, and OnControlMouseMove never reads it,
        /// so setting one shows nothing on hover. The DevExpress controller shows a control's super
        /// tip when the mouse rests on that control.
        /// </summary>
        public void SetSuperTip(Control control, SuperToolTip superTip)
        {
            if (superTip == null) superTips.Remove(control);
            else superTips[control] = superTip;
        }

        /// <summary>Called by controls on mouse move: shows the hint for the object under the mouse.</summary>
        internal void OnControlMouseMove(Control control, Point point)
        {
            if (!Active)
                return;
            IToolTipControlClient client = control as IToolTipControlClient;
            ToolTipControlInfo info = client != null ? client.GetObjectInfo(point) : null;
            ToolTipControllerGetActiveObjectInfoEventArgs args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, info == null ? null : info.Object, info, point);
            GetActiveObjectInfo?.Invoke(this, args);
            info = args.Info;
            if (info == null || string.IsNullOrEmpty(info.DisplayText))
            {
                HideHint();
                return;
            }
            if (shownOn == control && Equals(shownObject, info.Object))
                return;
            if (toolTip == null)
                toolTip = new ToolTip { InitialDelay = InitialDelay, AutoPopDelay = AutoPopDelay };
            shownOn = control;
            shownObject = info.Object;
            // ToolTip.Show with a position shows the text at once, so InitialDelay does not delay
            // hints shown on mouse move here.
            toolTip.Show(info.DisplayText, control, point.X + 12, point.Y + 18, AutoPopDelay);
        }

        /// <summary>Shows a hint at a screen point.</summary>
        public void ShowHint(string text, Point screenPoint)
        {
            HideHint();
            if (string.IsNullOrEmpty(text))
                return;
            Label label = new Label { Text = text, AutoSize = true, BackColor = SystemColors.Info, ForeColor = SystemColors.InfoText, BorderStyle = BorderStyle.FixedSingle, Padding = new Padding(2) };
            hintForm = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, StartPosition = FormStartPosition.Manual, TopMost = true, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            hintForm.Controls.Add(label);
            hintForm.Location = new Point(screenPoint.X + 12, screenPoint.Y + 18);
            hintForm.Show();
        }

        public void ShowHint(ToolTipControlInfo info)
        {
            ShowHint(info == null ? null : info.DisplayText, Control.MousePosition);
        }

        public void HideHint()
        {
            if (toolTip != null && shownOn != null && !shownOn.IsDisposed)
                toolTip.Hide(shownOn);
            shownOn = null;
            shownObject = null;
            if (hintForm != null)
            {
                hintForm.Dispose();
                hintForm = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                HideHint();
                toolTip?.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A list of images, also used to draw from an ImageList or any image list the code passes.</summary>
    public class ImageCollection : Component
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container.Add(this); }

        public List<Image> Images { get; } = new List<Image>();
        public Size ImageSize { get; set; } = new Size(16, 16);

        public static Size GetImageListSize(object images)
        {
            ImageList list = images as ImageList;
            if (list != null) return list.ImageSize;
            ImageCollection collection = images as ImageCollection;
            if (collection != null) return collection.ImageSize;
            return new Size(16, 16);
        }

        public static Image GetImageListImage(object images, int index)
        {
            if (index < 0 || images == null) return null;
            ImageList list = images as ImageList;
            if (list != null) return index < list.Images.Count ? list.Images[index] : null;
            IList other = images as IList ?? (images as ImageCollection)?.Images;
            return other != null && index < other.Count ? other[index] as Image : null;
        }

        public static void DrawImageListImage(GraphicsCache cache, object images, int index, Rectangle bounds)
        {
            Image image = GetImageListImage(images, index);
            if (image != null)
                cache.Graphics.DrawImage(image, bounds);
        }
    }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }
    }
}

namespace DevExpress.Utils.Design
{
    /// <summary>Type converter for properties that hold an image list; converts as a plain reference.</summary>
    public class ImageCollectionImagesConverter : ReferenceConverter
    {
        public ImageCollectionImagesConverter() : base(typeof(Component)) { }
        public ImageCollectionImagesConverter(Type type) : base(type) { }
    }
}
