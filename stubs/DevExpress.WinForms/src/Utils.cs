// Stand-in for DevExpress.Utils (not served by any registry): appearance settings, super tips and the
// tool-tip controller, on System.Drawing and System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum Locations { Default, Left, Top, Right, Bottom }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseImage { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public Trimming Trimming { get; set; }

        public StringFormat GetStringFormat()
        {
            StringFormat format = new StringFormat();
            format.Alignment = HAlignment == HorzAlignment.Center ? StringAlignment.Center : HAlignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
            format.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
            if (WordWrap == WordWrap.NoWrap)
                format.FormatFlags |= StringFormatFlags.NoWrap;
            // Only EllipsisCharacter is mapped, and every other Trimming value keeps the
            // StringFormat default. DevExpress maps each trimming mode.
            if (Trimming == Trimming.EllipsisCharacter)
                format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }
    }

    /// <summary>Colours, font and text layout of one visual element; a value counts when its Options.UseX is set.</summary>
    public class AppearanceObject
    {
        private Font font;

        public event EventHandler Changed;

        public Color BackColor { get; set; } = Color.Empty;
        public Color BackColor2 { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public LinearGradientMode GradientMode { get; set; }
        public Image Image { get; set; }
        public ContentAlignment ImageAlign { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public Font Font
        {
            get { return font ?? Control.DefaultFont; }
            set { font = value; Options.UseFont = value != null; Changed?.Invoke(this, EventArgs.Empty); }
        }

        internal bool HasFont { get { return font != null; } }
        internal bool HasFontValue { get { return font != null; } }

        public TextOptions GetTextOptions() { return TextOptions; }
        public StringFormat GetStringFormat() { return TextOptions.GetStringFormat(); }
        public StringFormat GetStringFormat(TextOptions options) { return options.GetStringFormat(); }
        public Font GetFont() { return Font; }
        public Color GetForeColor() { return ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor; }
        public Color GetBackColor() { return BackColor.IsEmpty ? SystemColors.Window : BackColor; }

        /// <summary>
        /// Only the colours, gradient mode, font and image are copied; Options and TextOptions keep
        /// their old values. The font goes straight to the field, so UseFont is not updated and
        /// Changed is not raised. DevExpress Assign copies the options as well.
        /// </summary>
        public void Assign(AppearanceObject source)
        {
            BackColor = source.BackColor; BackColor2 = source.BackColor2; ForeColor = source.ForeColor;
            BorderColor = source.BorderColor; GradientMode = source.GradientMode; font = source.font; Image = source.Image;
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            DrawString(cache, text, bounds, new SolidBrush(GetForeColor()));
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Brush brush)
        {
            cache.Graphics.DrawString(text, Font, brush, bounds, GetStringFormat());
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, StringFormat format)
        {
            using (Brush brush = new SolidBrush(GetForeColor()))
                cache.Graphics.DrawString(text, Font, brush, bounds, format);
        }

        public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Font font, Brush brush, StringFormat format)
        {
            cache.Graphics.DrawString(text, font, brush, bounds, format);
        }

        public void DrawBackground(GraphicsCache cache, Rectangle bounds)
        {
            if (BackColor.IsEmpty)
                return;
            if (BackColor2.IsEmpty || bounds.Width <= 0 || bounds.Height <= 0)
                using (Brush brush = new SolidBrush(BackColor)) cache.Graphics.FillRectangle(brush, bounds);
            else
                using (Brush brush = new LinearGradientBrush(bounds, BackColor, BackColor2, GradientMode)) cache.Graphics.FillRectangle(brush, bounds);
        }
    }

    public class BaseToolTipItem
    {
    }

    public class ToolTipItem : BaseToolTipItem
    {
        public string Text { get; set; } = "";
        public Image Image { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int LeftIndent { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem
    {
    }

    public class ToolTipSeparatorItem : BaseToolTipItem
    {
    }

    public class ToolTipItemCollection : List<BaseToolTipItem>
    {
        public ToolTipTitleItem AddTitle(string text)
        {
            ToolTipTitleItem item = new ToolTipTitleItem { Text = text };
            Add(item);
            return item;
        }

        public ToolTipSeparatorItem AddSeparator()
        {
            ToolTipSeparatorItem item = new ToolTipSeparatorItem();
            Add(item);
            return item;
        }
    }

    public class SuperToolTipSetupArgs
    {
        public ToolTipItem Title { get; } = new ToolTipTitleItem();
        public ToolTipItem Contents { get; } = new ToolTipItem();
        public ToolTipItem Footer { get; } = new ToolTipItem();
    }

    /// <summary>A rich tool tip: title, contents and footer lines shown as one tool-tip text.</summary>
    public class SuperToolTip : IDisposable
    {
        public void Dispose() { Items.Clear(); }

        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
        /// <summary>
        /// This flag is stored but never read. ToString joins the item texts as plain lines, so any
        /// markup shows as written instead of being rendered as DevExpress does.
        /// </summary>
        public bool AllowHtmlText { get; set; }

        public void Setup(SuperToolTipSetupArgs args)
        {
            Items.Clear();
            if (!string.IsNullOrEmpty(args.Title.Text)) Items.Add(new ToolTipTitleItem { Text = args.Title.Text });
            if (!string.IsNullOrEmpty(args.Contents.Text)) Items.Add(new ToolTipItem { Text = args.Contents.Text });
            if (!string.IsNullOrEmpty(args.Footer.Text)) { Items.AddSeparator(); Items.Add(new ToolTipTitleItem { Text = args.Footer.Text }); }
        }

        public override string ToString()
        {
            List<string> lines = new List<string>();
            foreach (BaseToolTipItem item in Items)
                if (item is ToolTipItem && !string.IsNullOrEmpty(((ToolTipItem)item).Text))
                    lines.Add(((ToolTipItem)item).Text);
            return string.Join(Environment.NewLine, lines.ToArray());
        }

        /// <summary>Shows a super tip on a plain control through a WinForms tool tip (used by the controls here).</summary>
        internal static void Attach(Control control, ref ToolTip toolTip, string text)
        {
            if (toolTip == null)
                toolTip = new ToolTip();
            toolTip.SetToolTip(control, text);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Wraps the Graphics a paint event draws on.</summary>
    public class GraphicsCache : IDisposable
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public GraphicsCache(PaintEventArgs e) { Graphics = e.Graphics; }

        public Graphics Graphics { get; private set; }

        /// <summary>
        /// Each call returns a new brush, and Dispose below frees nothing, so the cache never
        /// releases these brushes. A DevExpress GraphicsCache reuses its brushes and disposes them
        /// along with itself.
        /// </summary>
        public Brush GetSolidBrush(Color color) { return new SolidBrush(color); }
        public void FillRectangle(Brush brush, Rectangle rect) { Graphics.FillRectangle(brush, rect); }
        public void Dispose() { }
    }

    public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; }
        public ObjectState State { get; set; }
        public GraphicsCache Cache { get; set; }
        public Graphics Graphics { get { return Cache == null ? null : Cache.Graphics; } }
    }

}
