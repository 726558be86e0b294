// Stand-in for DevExpress.XtraEditors editors and containers (not served by any registry): each editor is the
// System.Windows.Forms control that does the same job (TextBox, ComboBox, NumericUpDown, DateTimePicker, ...),
// with the Properties object, EditValue and EditValueChanged the code uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        /// <summary>
        /// Setting LookAndFeel or Appearance has no effect on the form in this stub, and it is
        /// drawn as a plain WinForms form; DevExpress's XtraForm applies its skin and appearance
        /// settings when it draws the form.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class XtraUserControl : UserControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class XtraScrollableControl : ScrollableControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    /// <summary>The base of the editors: a control that hosts the WinForms control doing the editing and passes
    /// its keys, mouse and focus on.</summary>
    public abstract class BaseEdit : Control
    {
        private SuperToolTip superTip;
        private ToolTip toolTip;
        private string tip;

        protected BaseEdit(Control inner)
        {
            Inner = inner;
            inner.Dock = DockStyle.Fill;
            inner.KeyDown += (s, e) => OnKeyDown(e);
            inner.KeyUp += (s, e) => OnKeyUp(e);
            inner.KeyPress += (s, e) => OnKeyPress(e);
            inner.MouseDown += (s, e) => OnMouseDown(e);
            inner.MouseUp += (s, e) => OnMouseUp(e);
            inner.MouseMove += (s, e) => OnMouseMove(e);
            inner.Click += (s, e) => OnClick(e);
            inner.DoubleClick += (s, e) => OnDoubleClick(e);
            inner.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(inner);
            Size = new Size(100, 20);
        }

        internal Control Inner { get; private set; }
        public event EventHandler EditValueChanged;
        public abstract object EditValue { get; set; }
        public IStyleController StyleController { get; set; }
        public bool AutoSizeInLayoutControl { get; set; }

        public string ToolTip
        {
            get { return tip; }
            set { tip = value; Appearances.SetTip(Inner, ref toolTip, value); }
        }

        public SuperToolTip SuperTip
        {
            get { return superTip; }
            set { superTip = value; Appearances.SetTip(Inner, ref toolTip, value == null ? null : value.ToString()); }
        }

        public override string Text { get { return Inner.Text; } set { Inner.Text = value; } }
        public override Font Font { get { return base.Font; } set { base.Font = value; Inner.Font = value; } }

        internal abstract RepositoryItem Item { get; }

        protected void RaiseEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Item?.RaiseEditValueChanged(this);
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Inner.Focus(); }

        public void SelectAll() { (Inner as TextBoxBase)?.SelectAll(); }
    }

    /// <summary>A text box; Properties.Mask with a regular expression refuses text that does not match.</summary>
    public class TextEdit : BaseEdit
    {
        private RepositoryItemTextEdit properties;
        private string lastValid = "";
        private bool reverting;

        public TextEdit() : this(new RepositoryItemTextEdit()) { }
        internal TextEdit(RepositoryItemTextEdit item) : base(new TextBox()) { SetProperties(item); Box.TextChanged += BoxTextChanged; ApplyProperties(); }

        internal override RepositoryItem Item { get { return properties; } }

        internal TextBox Box { get { return (TextBox)Inner; } }

        internal void SetProperties(RepositoryItemTextEdit item) { properties = item; item.OwnerEdit = this; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemTextEdit Properties { get { return properties; } }
        public UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        public event ChangingEventHandler EditValueChanging;

        public bool ReadOnly { get { return Box.ReadOnly; } set { Box.ReadOnly = value; } }
        public int SelectionStart { get { return Box.SelectionStart; } set { Box.SelectionStart = value; } }
        public int SelectionLength { get { return Box.SelectionLength; } set { Box.SelectionLength = value; } }

        public override object EditValue
        {
            get { return Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }

        internal virtual void ApplyProperties()
        {
            Box.ReadOnly = properties.ReadOnly || (properties is RepositoryItemButtonEdit && ((RepositoryItemButtonEdit)properties).TextEditStyle != TextEditStyles.Standard);
            Box.MaxLength = properties.MaxLength > 0 ? properties.MaxLength : 32767;
            Box.CharacterCasing = properties.CharacterCasing;
            Box.PasswordChar = properties.PasswordChar;
            if (properties.Appearance.HasFontValue) Box.Font = properties.Appearance.Font;
            if (!properties.Appearance.BackColor.IsEmpty && properties.Appearance.Options.UseBackColor) Box.BackColor = properties.Appearance.BackColor.A < 255 ? System.Drawing.SystemColors.Control : properties.Appearance.BackColor; // a text box can't be transparent
            if (properties.Appearance.TextOptions.HAlignment == HorzAlignment.Center) Box.TextAlign = HorizontalAlignment.Center;
            else if (properties.Appearance.TextOptions.HAlignment == HorzAlignment.Far) Box.TextAlign = HorizontalAlignment.Right;
        }

        private void BoxTextChanged(object sender, EventArgs e)
        {
            if (reverting)
                return;
            string text = Box.Text;
            ChangingEventArgs changing = new ChangingEventArgs(lastValid, text);
            if (properties.Mask.Accepts(text))
                EditValueChanging?.Invoke(this, changing);
            if (!properties.Mask.Accepts(text) || changing.Cancel)
            {
                int caret = Box.SelectionStart;
                reverting = true;
                Box.Text = lastValid;
                reverting = false;
                Box.SelectionStart = Math.Max(0, Math.Min(caret - 1, Box.Text.Length));
                return;
            }
            lastValid = text;
            RaiseEditValueChanged();
        }
    }

    /// <summary>A text box with buttons on its right; clicking one raises ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly Panel buttonPanel = new Panel();

        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }

        protected internal ButtonEdit(RepositoryItemButtonEdit item) : base(item)
        {
            buttonPanel.Dock = DockStyle.Right;
            buttonPanel.Margin = Padding.Empty;
            buttonPanel.Padding = Padding.Empty;
            Controls.Add(buttonPanel);
            buttonPanel.BringToFront();
            Inner.BringToFront();
            Properties.Buttons.Changed += (s, e) => BuildButtons();
            BuildButtons();
        }

        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;

        private void BuildButtons()
        {
            foreach (Control old in buttonPanel.Controls.Cast<Control>().ToArray())
                old.Dispose();
            // With no buttons set, the editor shows its kind's default button.
            foreach (EditorButton button in Properties.Buttons.Count > 0 ? Properties.Buttons.ToArray() : new[] { new EditorButton(DefaultButtonKind) })
            {
                if (!button.Visible)
                    continue;
                EditorButton editorButton = button;
                Button view = new Button
                {
                    Text = button.Kind == ButtonPredefines.Glyph ? button.Caption : button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown ? "\u25BE" : button.Kind == ButtonPredefines.Ellipsis ? "..." : button.Caption,
                    Image = button.Image,
                    Width = Math.Max(20, button.Width > 0 ? button.Width : 20),
                    Padding = Padding.Empty,
                    Dock = DockStyle.Right,
                    Margin = Padding.Empty,
                    FlatStyle = FlatStyle.Standard,
                    Enabled = button.Enabled,
                    TabStop = false,
                    Cursor = Cursors.Default
                };
                view.MouseDown += (s, e) => { ButtonPressed?.Invoke(this, new ButtonPressedEventArgs(editorButton)); OnButtonPressed(editorButton); };
                view.Click += (s, e) => { ButtonClick?.Invoke(this, new ButtonPressedEventArgs(editorButton)); Properties.RaiseButtonClick(this, editorButton); };
                buttonPanel.Controls.Add(view);
            }
            buttonPanel.Width = buttonPanel.Controls.Cast<Control>().Sum(c => c.Width);
        }

        protected virtual ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Ellipsis; } }

        protected virtual void OnButtonPressed(EditorButton button) { }

        public void PerformClick(EditorButton button) { ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button)); }
    }

    /// <summary>The base of the drop-down editors.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        private ToolStripDropDown dropDown;
        // Closed from code: Mono's message loop keeps it as its keyboard capture until another drop-down shows.
        private ToolStripDropDown closedDropDown;

        public event CancelEventHandler QueryPopUp;
        public event CancelEventHandler QueryCloseUp;
        public event EventHandler Popup;
        public event EventHandler Closed;

        public PopupBaseEdit() : this(new RepositoryItemPopupBase()) { }
        protected PopupBaseEdit(RepositoryItemPopupBase item) : base(item) { }

        protected override ButtonPredefines DefaultButtonKind { get { return ButtonPredefines.Combo; } }

        public bool IsPopupOpen { get { return dropDown != null && dropDown.Visible; } }

        protected override void OnButtonPressed(EditorButton button)
        {
            if (IsPopupOpen) ClosePopup();
            else ShowPopup();
        }

        protected virtual Control CreatePopupContent() { return null; }

        public virtual void ShowPopup()
        {
            CancelEventArgs args = new CancelEventArgs();
            QueryPopUp?.Invoke(this, args);
            if (args.Cancel)
                return;
            Control content = CreatePopupContent();
            if (content == null)
                return;
            dropDown = new ToolStripDropDown { AutoClose = true, Padding = Padding.Empty };
            ToolStripControlHost host = new ToolStripControlHost(content) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = content.Size };
            dropDown.Items.Add(host);
            content.Location = Point.Empty;
            content.Visible = true;
            dropDown.Closed += (s, e) => { OnPopupClosed(); Closed?.Invoke(this, EventArgs.Empty); };
            dropDown.Show(this, new Point(0, Height));
            closedDropDown?.Dispose();
            closedDropDown = null;
            Popup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPopupClosed() { }

        public virtual void ClosePopup()
        {
            if (dropDown == null)
                return;
            CancelEventArgs args = new CancelEventArgs();
            QueryCloseUp?.Invoke(this, args);
            if (args.Cancel)
                return;
            ToolStripDropDown closing = dropDown;
            dropDown = null;
            foreach (ToolStripControlHost host in closing.Items.OfType<ToolStripControlHost>().ToArray())
            {
                closing.Items.Remove(host);
                host.Control.Parent = null;
            }
            closing.Close();
            closedDropDown = closing;
        }

        /// <summary>
        /// In this stub, cancelling goes through the same close path, so the drop-down's Closed
        /// handler still raises QueryResultValue and takes a new EditValue. DevExpress's
        /// CancelPopup closes the popup and discards the change.
        /// </summary>
        public void CancelPopup() { ClosePopup(); }
    }

    public class PopupContainerControl : PanelControl
    {
        public PopupContainerEdit OwnerEdit { get; internal set; }
    }

    /// <summary>Drops down a PopupContainerControl; on close asks QueryResultValue for the new EditValue and
    /// QueryDisplayText for the text shown.</summary>
    public class PopupContainerEdit : PopupBaseEdit
    {
        private object editValue;

        public PopupContainerEdit() : base(new RepositoryItemPopupContainerEdit()) { ReadOnly = true; }

        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }
        public event QueryResultValueEventHandler QueryResultValue;
        public event QueryDisplayTextEventHandler QueryDisplayText;

        public override object EditValue
        {
            get { return editValue; }
            set { editValue = value; UpdateText(); }
        }

        private void UpdateText()
        {
            QueryDisplayTextEventArgs args = new QueryDisplayTextEventArgs(editValue, editValue == null ? "" : editValue.ToString());
            QueryDisplayText?.Invoke(this, args);
            Text = args.DisplayText;
        }

        protected override Control CreatePopupContent()
        {
            PopupContainerControl control = Properties.PopupControl;
            if (control != null)
                control.OwnerEdit = this;
            return control;
        }

        protected override void OnPopupClosed()
        {
            QueryResultValueEventArgs args = new QueryResultValueEventArgs { Value = editValue };
            QueryResultValue?.Invoke(this, args);
            EditValue = args.Value;
        }

        public override void ClosePopup()
        {
            base.ClosePopup();
        }
    }

    /// <summary>A drop-down list; DisableTextEditor makes it a pick-only list.</summary>
    public class ComboBoxEdit : BaseEdit
    {
        private readonly RepositoryItemComboBox properties = new RepositoryItemComboBox();

        public ComboBoxEdit() : base(new ComboBox())
        {
            properties.OwnerEdit = this;
            properties.Items.Owner = this;
            Combo.SelectedIndexChanged += (s, e) => { SelectedIndexChanged?.Invoke(this, e); RaiseEditValueChanged(); };
            Combo.TextChanged += (s, e) => { if (Combo.SelectedIndex < 0) RaiseEditValueChanged(); };
        }

        internal ComboBox Combo { get { return (ComboBox)Inner; } }
        internal override RepositoryItem Item { get { return properties; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemComboBox Properties { get { return properties; } }
        public UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex { get { return Combo.SelectedIndex; } set { Combo.SelectedIndex = value; } }
        public object SelectedItem { get { return Combo.SelectedItem; } set { Combo.SelectedItem = value; } }

        public override object EditValue
        {
            get { return Combo.SelectedItem ?? (object)Combo.Text; }
            set { if (value != null && Combo.Items.Contains(value)) Combo.SelectedItem = value; else Combo.Text = value == null ? "" : value.ToString(); }
        }

        internal void ApplyProperties()
        {
            Combo.DropDownStyle = properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            // ReadOnly here disables the combo box, which greys it out. In a DevExpress editor,
            // ReadOnly blocks editing but leaves the control enabled and drawn normally.
            Combo.Enabled = !properties.ReadOnly;
        }

        internal void SyncItems()
        {
            object selected = Combo.SelectedItem;
            Combo.BeginUpdate();
            Combo.Items.Clear();
            Combo.Items.AddRange(properties.Items.ToArray());
            Combo.EndUpdate();
            if (selected != null && Combo.Items.Contains(selected)) Combo.SelectedItem = selected;
        }
    }

    /// <summary>A number box between MinValue and MaxValue (0 and 0: no limits).</summary>
    public class SpinEdit : BaseEdit
    {
        private readonly RepositoryItemSpinEdit properties;

        public SpinEdit() : this(new RepositoryItemSpinEdit()) { }

        internal SpinEdit(RepositoryItemSpinEdit item) : base(new NumericUpDown())
        {
            properties = item;
            properties.OwnerEdit = this;
            Spin.ValueChanged += (s, e) => { ValueChanged?.Invoke(this, e); RaiseEditValueChanged(); };
            ApplyProperties();
        }

        internal NumericUpDown Spin { get { return (NumericUpDown)Inner; } }
        internal override RepositoryItem Item { get { return properties; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemSpinEdit Properties { get { return properties; } }
        public UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        public event EventHandler ValueChanged;

        public override object EditValue
        {
            get { return Spin.Value; }
            set { Value = value == null || value == DBNull.Value ? 0m : Convert.ToDecimal(value); }
        }

        public decimal Value
        {
            get { return Spin.Value; }
            set { Spin.Value = Math.Max(Spin.Minimum, Math.Min(Spin.Maximum, value)); }
        }

        internal void ApplyProperties()
        {
            bool limited = properties.MinValue != 0 || properties.MaxValue != 0;
            decimal min = limited ? properties.MinValue : decimal.MinValue;
            decimal max = limited ? properties.MaxValue : decimal.MaxValue;
            if (min > max) max = min;
            Spin.Minimum = decimal.MinValue; Spin.Maximum = decimal.MaxValue;
            Spin.Value = Math.Max(min, Math.Min(max, Spin.Value));
            Spin.Minimum = min; Spin.Maximum = max;
            Spin.Increment = properties.Increment;
            Spin.DecimalPlaces = properties.IsFloatValue ? Math.Max(Spin.DecimalPlaces, 2) : 0;
            Spin.ReadOnly = properties.ReadOnly;
        }
    }

    public class DateEdit : BaseEdit
    {
        private readonly RepositoryItemDateEdit properties = new RepositoryItemDateEdit();

        public DateEdit() : base(new DateTimePicker { Format = DateTimePickerFormat.Short })
        {
            properties.OwnerEdit = this;
            Picker.ValueChanged += (s, e) => RaiseEditValueChanged();
        }

        internal DateTimePicker Picker { get { return (DateTimePicker)Inner; } }
        internal override RepositoryItem Item { get { return properties; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemDateEdit Properties { get { return properties; } }
        public UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        public DateTime DateTime { get { return Picker.Value; } set { Picker.Value = value; } }

        public override object EditValue
        {
            get { return Picker.Value; }
            // In this stub, null, DBNull or any value that is not a DateTime is ignored, so the
            // picker keeps its previous date and EditValue never returns null. DevExpress's
            // DateEdit accepts a null EditValue and shows an empty editor.
            set { if (value is DateTime) Picker.Value = (DateTime)value; }
        }
    }

    public class TimeEdit : BaseEdit
    {
        private readonly RepositoryItemTimeEdit properties = new RepositoryItemTimeEdit();

        public TimeEdit() : base(new DateTimePicker { Format = DateTimePickerFormat.Time, ShowUpDown = true })
        {
            properties.OwnerEdit = this;
            Picker.ValueChanged += (s, e) => RaiseEditValueChanged();
        }

        internal DateTimePicker Picker { get { return (DateTimePicker)Inner; } }
        internal override RepositoryItem Item { get { return properties; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemTimeEdit Properties { get { return properties; } }
        public UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        public DateTime Time { get { return Picker.Value; } set { Picker.Value = value; } }

        public override object EditValue
        {
            get { return Picker.Value; }
            set { if (value is DateTime) Picker.Value = (DateTime)value; else if (value is TimeSpan) Picker.Value = DateTime.Today.Add((TimeSpan)value); }
        }
    }

    /// <summary>A multi-line text box.</summary>
    public class MemoEdit : BaseEdit
    {
        private readonly RepositoryItemMemoEdit properties = new RepositoryItemMemoEdit();

        public MemoEdit() : base(new TextBox { Multiline = true })
        {
            properties.OwnerEdit = this;
            Box.TextChanged += (s, e) => RaiseEditValueChanged();
            ApplyProperties();
        }

        internal TextBox Box { get { return (TextBox)Inner; } }
        internal override RepositoryItem Item { get { return properties; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemMemoEdit Properties { get { return properties; } }
        public UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }

        public override object EditValue { get { return Text; } set { Text = value == null ? "" : value.ToString(); } }

        internal void ApplyProperties()
        {
            Box.ReadOnly = properties.ReadOnly;
            Box.WordWrap = properties.WordWrap;
            Box.ScrollBars = properties.ScrollBars;
            if (properties.Appearance.HasFontValue) Box.Font = properties.Appearance.Font;
            if (!properties.Appearance.BackColor.IsEmpty && properties.Appearance.Options.UseBackColor) Box.BackColor = properties.Appearance.BackColor.A < 255 ? System.Drawing.SystemColors.Control : properties.Appearance.BackColor; // a text box can't be transparent
        }

        /// <summary>The layout of the memo: client area and text area.</summary>
        public object GetViewInfo() { return new MemoEditViewInfo(this); }
    }

    /// <summary>A group of radio buttons, one per item; EditValue is the chosen item's Value.</summary>
    public class RadioGroup : PanelControl
    {
        private readonly RepositoryItemRadioGroup properties = new RepositoryItemRadioGroup();
        private int selectedIndex = -1;
        private bool building;

        public RadioGroup()
        {
            properties.OwnerEdit = this;
            properties.Items.Changed += (s, e) => Build();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemRadioGroup Properties { get { return properties; } }
        public event EventHandler SelectedIndexChanged;
        public event EventHandler EditValueChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= properties.Items.Count || value == selectedIndex) return;
                selectedIndex = value;
                building = true;
                for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == value;
                building = false;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object EditValue
        {
            get { return selectedIndex < 0 ? null : properties.Items[selectedIndex].Value; }
            set { SelectedIndex = properties.Items.FindIndex(i => Equals(i.Value, value)); }
        }

        internal void Build()
        {
            SuspendLayout();
            foreach (Control old in Controls.Cast<Control>().ToArray()) old.Dispose();
            int count = properties.Items.Count;
            for (int i = 0; i < count; i++)
            {
                int index = i;
                RadioGroupItem item = properties.Items[i];
                RadioButton button = new RadioButton { Text = item.Description, Enabled = item.Enabled, AutoSize = false, Checked = i == selectedIndex };
                button.CheckedChanged += (s, e) => { if (!building && button.Checked) SelectedIndex = index; };
                Controls.Add(button);
            }
            LayoutButtons();
            ResumeLayout();
        }

        private void LayoutButtons()
        {
            int count = Controls.Count;
            if (count == 0) return;
            Rectangle area = Rectangle.Inflate(ClientRectangle, -2, -2);
            // In this stub, Columns is only checked for the value 1. Any other value stacks the
            // buttons vertically when each can have 20 pixels of height and otherwise puts them
            // all in one row. DevExpress lays the items out in the given number of columns.
            bool vertical = properties.Columns == 1 || area.Height >= count * 20;
            for (int i = 0; i < count; i++)
                Controls[i].Bounds = vertical
                    ? new Rectangle(area.X, area.Y + i * area.Height / count, area.Width, area.Height / count)
                    : new Rectangle(area.X + i * area.Width / count, area.Y, area.Width / count, area.Height);
        }

        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); LayoutButtons(); }
    }

    /// <summary>A group box whose caption can be hidden.</summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private bool showCaption = true;
        private string caption = "";

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BorderStyles BorderStyle { get; set; }
        /// <summary>
        /// BorderStyle and CaptionLocation are stored but never read in this stub, so the caption
        /// always sits at the top in the plain GroupBox frame. DevExpress's GroupControl uses
        /// CaptionLocation to place the caption on another side.
        /// </summary>
        public Locations CaptionLocation { get; set; }

        public bool ShowCaption
        {
            get { return showCaption; }
            set { showCaption = value; base.Text = value ? caption : ""; }
        }

        public override string Text
        {
            get { return caption; }
            set { caption = value ?? ""; base.Text = showCaption ? caption : ""; }
        }

        /// <summary>With a caption font or colour set, the frame and caption are drawn here in them.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!AppearanceCaption.HasFontValue && AppearanceCaption.ForeColor.IsEmpty)
            {
                base.OnPaint(e);
                return;
            }
            Font font = AppearanceCaption.HasFontValue ? AppearanceCaption.Font : Font;
            Size size = showCaption && caption.Length > 0 ? TextRenderer.MeasureText(caption, font) : Size.Empty;
            int top = Math.Max(size.Height, Font.Height) / 2;
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, top, Width - 1, Height - top - 1);
            if (size.IsEmpty)
                return;
            Rectangle r = new Rectangle(8, 0, size.Width, size.Height);
            using (Brush brush = new SolidBrush(BackColor)) e.Graphics.FillRectangle(brush, r);
            TextRenderer.DrawText(e.Graphics, caption, font, r, AppearanceCaption.ForeColor.IsEmpty ? ForeColor : AppearanceCaption.ForeColor, TextFormatFlags.NoPrefix);
        }
    }

    public enum SplitFixedPanel { None, Panel1, Panel2 }

    public class SplitGroupPanel : Panel
    {
        public bool ShowCaption { get; set; }
        /// <summary>
        /// ShowCaption, MinSize and CaptionLocation have no effect on the SplitContainer in this
        /// stub. In DevExpress, MinSize keeps the splitter from shrinking the panel below that
        /// size.
        /// </summary>
        public int MinSize { get; set; }
        public Locations CaptionLocation { get; set; }
    }

    /// <summary>Two panels with a movable splitter; Horizontal puts them side by side.</summary>
    public class SplitContainerControl : Control, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { Apply(); }

        private readonly SplitContainer split = new SplitContainer();
        private bool horizontal = true;
        private SplitFixedPanel fixedPanel = SplitFixedPanel.Panel1;
        private int splitterPosition = 100;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel { Dock = DockStyle.Fill };
            Panel2 = new SplitGroupPanel { Dock = DockStyle.Fill };
            split.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(Panel1);
            split.Panel2.Controls.Add(Panel2);
            split.SplitterMoved += (s, e) => splitterPosition = fixedPanel == SplitFixedPanel.Panel2 ? Extent - split.SplitterDistance - split.SplitterWidth : split.SplitterDistance;
            Controls.Add(split);
            Apply();
        }

        public SplitGroupPanel Panel1 { get; private set; }
        public SplitGroupPanel Panel2 { get; private set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool Horizontal { get { return horizontal; } set { horizontal = value; Apply(); } }
        public SplitFixedPanel FixedPanel { get { return fixedPanel; } set { fixedPanel = value; Apply(); } }
        public int SplitterPosition { get { return splitterPosition; } set { splitterPosition = value; Apply(); } }

        private int Extent { get { return horizontal ? split.Width : split.Height; } }

        private void Apply()
        {
            split.Orientation = horizontal ? Orientation.Vertical : Orientation.Horizontal;
            split.FixedPanel = fixedPanel == SplitFixedPanel.Panel1 ? System.Windows.Forms.FixedPanel.Panel1 : fixedPanel == SplitFixedPanel.Panel2 ? System.Windows.Forms.FixedPanel.Panel2 : System.Windows.Forms.FixedPanel.None;
            int distance = fixedPanel == SplitFixedPanel.Panel2 ? Extent - splitterPosition - split.SplitterWidth : splitterPosition;
            if (distance > 0 && distance < Extent - split.SplitterWidth)
                try { split.SplitterDistance = distance; } catch (InvalidOperationException) { }
        }

        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); Apply(); }
    }

    public class SplitterControl : Splitter
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class ListBoxDrawItemEventArgs : EventArgs
    {
        internal ListBoxDrawItemEventArgs(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
        { Cache = cache; Appearance = appearance; Bounds = bounds; Item = item; Index = index; State = state; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public AppearanceObject Appearance { get; private set; }
        public Rectangle Bounds { get; private set; }
        public object Item { get; private set; }
        public int Index { get; private set; }
        public DrawItemState State { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

    /// <summary>A list box; DrawItem lets the code draw an item, else its text is drawn.</summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }

        private ListBoxDrawItemEventHandler drawItem;

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int ItemCount { get { return Items.Count; } }
        public SortOrder SortOrder { get { return Sorted ? SortOrder.Ascending : SortOrder.None; } set { Sorted = value != SortOrder.None; } }

        public new event ListBoxDrawItemEventHandler DrawItem
        {
            add { drawItem += value; DrawMode = DrawMode.OwnerDrawFixed; }
            remove { drawItem -= value; }
        }

        public void UnSelectAll() { ClearSelected(); }
        public object GetItem(int index) { return index >= 0 && index < Items.Count ? Items[index] : null; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            e.DrawBackground();
            AppearanceObject appearance = new AppearanceObject();
            appearance.Assign(Appearance);
            appearance.ForeColor = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : ForeColor;
            ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(new GraphicsCache(e.Graphics), appearance, e.Bounds, Items[e.Index], e.Index, e.State);
            drawItem?.Invoke(this, args);
            if (!args.Handled)
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, e.Bounds, appearance.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            e.DrawFocusRectangle();
        }
    }

    public class ProgressBarControl : ProgressBar
    {
        private readonly RepositoryItemProgressBar properties = new RepositoryItemProgressBar();

        public ProgressBarControl() { properties.OwnerEdit = this; ApplyProperties(); }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemProgressBar Properties { get { return properties; } }
        public int Position { get { return Value; } set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); } }
        public object EditValue { get { return Value; } set { Position = Convert.ToInt32(value); } }

        internal void ApplyProperties() { Minimum = properties.Minimum; Maximum = Math.Max(properties.Minimum, properties.Maximum); Step = properties.Step; }

        public void PerformStep() { Position = Position + Step; }
    }

    public class MarqueeProgressBarControl : ProgressBar
    {
        public MarqueeProgressBarControl() { Style = ProgressBarStyle.Marquee; Properties.OwnerEdit = this; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItemMarqueeProgressBar Properties { get; } = new RepositoryItemMarqueeProgressBar();
        public object EditValue { get; set; }
    }

    /// <summary>Message boxes; the DevExpress-styled box is the plain WinForms one.</summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) { return MessageBox.Show(text); }
        public static DialogResult Show(string text, string caption) { return MessageBox.Show(text, caption); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) { return MessageBox.Show(text, caption, buttons); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(text, caption, buttons, icon); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) { return MessageBox.Show(text, caption, buttons, icon, defaultButton); }
        public static DialogResult Show(IWin32Window owner, string text) { return MessageBox.Show(owner, text); }
        public static DialogResult Show(IWin32Window owner, string text, string caption) { return MessageBox.Show(owner, text, caption); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) { return MessageBox.Show(owner, text, caption, buttons); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(owner, text, caption, buttons, icon); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) { return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton); }
        /// <summary>
        /// The lookAndFeel argument is ignored here, and a plain MessageBox is shown. DevExpress
        /// uses it to skin the message box it draws.
        /// </summary>
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(text, caption, buttons, icon); }
        public static DialogResult Show(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(owner, text, caption, buttons, icon); }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public interface IHeightAdaptable
    {
        int CalcHeight(GraphicsCache cache, int width);
    }

    public class BorderPainter
    {
        private readonly int border;
        internal BorderPainter(int border) { this.border = border; }

        /// <summary>The outer bounds of a client area: the client rectangle grown by the border.</summary>
        public Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs args) { return Rectangle.Inflate(args.Bounds, border, border); }
    }

    public class MemoEditViewInfo : IHeightAdaptable
    {
        private readonly MemoEdit memo;

        internal MemoEditViewInfo(MemoEdit memo)
        {
            this.memo = memo;
            int border = memo.Box.BorderStyle == BorderStyle.None ? 0 : 2;
            ClientRect = memo.ClientRectangle;
            MaskBoxRect = Rectangle.Inflate(ClientRect, -1, -1);
            BorderPainter = new BorderPainter(border);
        }

        public Rectangle ClientRect { get; private set; }
        public Rectangle MaskBoxRect { get; private set; }
        public BorderPainter BorderPainter { get; private set; }

        /// <summary>The height the memo's text takes at the given width.</summary>
        public int CalcHeight(GraphicsCache cache, int width)
        {
            TextFormatFlags flags = TextFormatFlags.TextBoxControl | (memo.Box.WordWrap ? TextFormatFlags.WordBreak : 0);
            return TextRenderer.MeasureText(cache.Graphics, memo.Text.Length == 0 ? " " : memo.Text, memo.Font, new Size(Math.Max(1, width), int.MaxValue), flags).Height;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Delete, OK, Plus, Minus, Redo, Undo, Combo, SpinUp, SpinDown, SpinRight, SpinLeft, DropDown, Search, Clear, Separator }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image)
        { Kind = kind; Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; Image = image; }
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image, AppearanceObject appearance, string toolTip)
            : this(kind, caption, width, enabled, visible, isLeft, imageLocation, image) { ToolTip = toolTip; }

        public ButtonPredefines Kind { get; set; } = ButtonPredefines.Ellipsis;
        public string Caption { get; set; } = "";
        public int Width { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        /// <summary>
        /// IsLeft, ToolTip and the imageLocation constructor argument are kept but never read by
        /// ButtonEdit in this stub, so every button docks on the right with no tooltip. DevExpress
        /// places IsLeft buttons on the left side of the text.
        /// </summary>
        public bool IsLeft { get; set; }
        public Image Image { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
        public event EventHandler Changed;
        public new void Add(EditorButton button) { base.Add(button); Changed?.Invoke(this, EventArgs.Empty); }
        public void AddRange(EditorButton[] buttons) { base.AddRange(buttons); Changed?.Invoke(this, EventArgs.Empty); }
        public new void Clear() { base.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; private set; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class QueryResultValueEventArgs : EventArgs
    {
        public object Value { get; set; }
    }
    public delegate void QueryResultValueEventHandler(object sender, QueryResultValueEventArgs e);

    public class QueryDisplayTextEventArgs : EventArgs
    {
        public QueryDisplayTextEventArgs(object editValue, string displayText) { EditValue = editValue; DisplayText = displayText; }
        public object EditValue { get; private set; }
        public string DisplayText { get; set; }
    }
    public delegate void QueryDisplayTextEventHandler(object sender, QueryDisplayTextEventArgs e);

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public RadioGroupItem(object value, string description, bool enabled) : this(value, description) { Enabled = enabled; }
        public object Value { get; set; }
        public string Description { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public override string ToString() { return Description; }
    }

    public class RadioGroupItemCollection : List<RadioGroupItem>
    {
        public event EventHandler Changed;
        public new void Add(RadioGroupItem item) { base.Add(item); Changed?.Invoke(this, EventArgs.Empty); }
        public void AddRange(RadioGroupItem[] items) { base.AddRange(items); Changed?.Invoke(this, EventArgs.Empty); }
        public new void Clear() { base.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>The items of a combo box's Properties; kept in step with the combo box.</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly List<object> items = new List<object>();
        internal ComboBoxEdit Owner { get; set; }

        public int Count { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } }
        public int Add(object item) { items.Add(item); Owner?.SyncItems(); return items.Count - 1; }
        public void AddRange(object[] range) { items.AddRange(range); Owner?.SyncItems(); }
        public void AddRange(ICollection range) { items.AddRange(range.Cast<object>()); Owner?.SyncItems(); }
        public void Remove(object item) { items.Remove(item); Owner?.SyncItems(); }
        public void Clear() { items.Clear(); Owner?.SyncItems(); }
        public bool Contains(object item) { return items.Contains(item); }
        public int IndexOf(object item) { return items.IndexOf(item); }
        /// <summary>
        /// BeginUpdate and EndUpdate do nothing in this stub, so every Add, AddRange, Remove or
        /// Clear still rebuilds the combo's list right away. In DevExpress, a BeginUpdate and
        /// EndUpdate pair batches the changes into one update.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }
        internal object[] ToArray() { return items.ToArray(); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

    /// <summary>The input mask of a text editor: a RegEx mask accepts only text that can still grow into a match.</summary>
    public class MaskProperties
    {
        public string EditMask { get; set; } = "";
        public MaskType MaskType { get; set; }
        public char PlaceHolder { get; set; } = '_';
        public bool ShowPlaceHolders { get; set; } = true;
        public bool IgnoreMaskBlank { get; set; } = true;
        public bool UseMaskAsDisplayFormat { get; set; }

        internal bool Accepts(string text)
        {
            // Only RegEx and Regular masks are checked in this stub. Numeric, DateTime, Simple and
            // the other mask types accept any text. DevExpress enforces every mask type, and it
            // also shows placeholders, which are never drawn here.
            if ((MaskType != MaskType.RegEx && MaskType != MaskType.Regular) || string.IsNullOrEmpty(EditMask) || string.IsNullOrEmpty(text))
                return true;
            try
            {
                Regex prefixes = PrefixRegex(EditMask);
                // A mask with groups, alternation, anchors or an unclosed class or brace makes
                // PrefixRegex return null, and then any text is accepted. A mask that fails to
                // compile is also accepted, through the ArgumentException catch below. DevExpress
                // enforces such regular-expression masks in full.
                return prefixes == null || prefixes.IsMatch(text);
            }
            catch (ArgumentException)
            {
                return true;
            }
        }

        /// <summary>A regex matching every prefix of the mask's matches, for masks made of a sequence of atoms
        /// (a character, escape or class, each with an optional quantifier); null for other masks.</summary>
        internal static Regex PrefixRegex(string mask)
        {
            List<string> atoms = new List<string>();
            List<int> mins = new List<int>();
            List<string> maxes = new List<string>();
            int i = 0;
            while (i < mask.Length)
            {
                int start = i;
                char c = mask[i];
                if (c == '\\') i += 2;
                else if (c == '[') { int close = mask.IndexOf(']', i + 1); if (close < 0) return null; i = close + 1; }
                else if ("()|^$".IndexOf(c) >= 0) return null;
                else i++;
                string atom = mask.Substring(start, Math.Min(i, mask.Length) - start);
                int min = 1; string max = "1";
                if (i < mask.Length && "?*+{".IndexOf(mask[i]) >= 0)
                {
                    char q = mask[i];
                    if (q == '?') { min = 0; i++; }
                    else if (q == '*') { min = 0; max = ""; i++; }
                    else if (q == '+') { max = ""; i++; }
                    else
                    {
                        int close = mask.IndexOf('}', i);
                        if (close < 0) return null;
                        string[] bounds = mask.Substring(i + 1, close - i - 1).Split(',');
                        min = int.Parse(bounds[0]);
                        max = bounds.Length == 1 ? bounds[0] : bounds[1];
                        i = close + 1;
                    }
                }
                atoms.Add(atom); mins.Add(min); maxes.Add(max);
            }
            List<string> alternatives = new List<string>();
            string done = "";
            for (int k = 0; k < atoms.Count; k++)
            {
                alternatives.Add(done + atoms[k] + "{0," + maxes[k] + "}");
                done += atoms[k] + "{" + mins[k] + "," + maxes[k] + "}";
            }
            alternatives.Add(done);
            return new Regex("^(?:" + string.Join("|", alternatives) + ")$");
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int maxLength;
        private CharacterCasing characterCasing;

        public MaskProperties Mask { get; } = new MaskProperties();
        public int MaxLength { get { return maxLength; } set { maxLength = value; OnPropertiesChanged(); } }
        public CharacterCasing CharacterCasing { get { return characterCasing; } set { characterCasing = value; OnPropertiesChanged(); } }
        private char passwordChar;
        public char PasswordChar { get { return passwordChar; } set { passwordChar = value; OnPropertiesChanged(); } }
        public DefaultBoolean AllowNullInput { get; set; }
        /// <summary>
        /// AllowNullInput, NullText, DisplayFormat and EditFormat are stored but never read by
        /// TextEdit in this stub, so text is neither formatted nor replaced by NullText when empty.
        /// DevExpress shows NullText for a null value and applies the display and edit formats.
        /// </summary>
        public string NullText { get; set; } = "";
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();

        protected override void OnPropertiesChanged()
        {
            (OwnerEdit as TextEdit)?.ApplyProperties();
        }

        internal override BaseEdit CreateEditor() { return new TextEdit(this); }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        internal override BaseEdit CreateEditor() { return new ButtonEdit(this); }

        private TextEditStyles textEditStyle;
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }
        public event ButtonPressedEventHandler ButtonClick;
        internal void RaiseButtonClick(object sender, EditorButton button) { ButtonClick?.Invoke(sender, new ButtonPressedEventArgs(button)); }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public bool ShowPopupCloseButton { get; set; } = true;
        /// <summary>
        /// These options are never read in this stub. The drop-down is always created with
        /// AutoClose set and has no close button. In DevExpress, they show a close button on the
        /// popup and decide whether a click outside closes it.
        /// </summary>
        public bool CloseOnOuterMouseClick { get; set; } = true;
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        private PopupContainerControl popupControl;

        /// <summary>The control dropped down; it stays hidden where the designer placed it until then.</summary>
        public PopupContainerControl PopupControl
        {
            get { return popupControl; }
            set { popupControl = value; if (value != null) value.Visible = false; }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items = new ComboBoxItemCollection(); }
        public ComboBoxItemCollection Items { get; private set; }
        public new TextEditStyles TextEditStyle { get { return base.TextEditStyle; } set { base.TextEditStyle = value; (OwnerEdit as ComboBoxEdit)?.ApplyProperties(); } }
        protected override void OnPropertiesChanged() { (OwnerEdit as ComboBoxEdit)?.ApplyProperties(); }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private decimal minValue, maxValue, increment = 1;
        private bool isFloatValue = true;

        public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
        public decimal Increment { get { return increment; } set { increment = value; OnPropertiesChanged(); } }
        public bool IsFloatValue { get { return isFloatValue; } set { isFloatValue = value; OnPropertiesChanged(); } }
        protected override void OnPropertiesChanged() { (OwnerEdit as SpinEdit)?.ApplyProperties(); }
        internal override BaseEdit CreateEditor() { return new SpinEdit(this); }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public RepositoryItemTimeEdit VistaTimeProperties { get; } = new RepositoryItemTimeEdit();
        /// <summary>
        /// MinValue and MaxValue are never passed to the DateTimePicker in this stub, so any date
        /// can be picked. DevExpress's DateEdit limits the selectable range to them.
        /// VistaTimeProperties is likewise not applied.
        /// </summary>
        public DateTime MinValue { get; set; }
        public DateTime MaxValue { get; set; }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        private bool wordWrap = true;
        private ScrollBars scrollBars = ScrollBars.Vertical;

        public bool WordWrap { get { return wordWrap; } set { wordWrap = value; OnPropertiesChanged(); } }
        public ScrollBars ScrollBars { get { return scrollBars; } set { scrollBars = value; OnPropertiesChanged(); } }
        protected override void OnPropertiesChanged() { (OwnerEdit as MemoEdit)?.ApplyProperties(); }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        public int Columns { get; set; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        private int minimum, maximum = 100, step = 10;
        public int Minimum { get { return minimum; } set { minimum = value; OnPropertiesChanged(); } }
        public int Maximum { get { return maximum; } set { maximum = value; OnPropertiesChanged(); } }
        public int Step { get { return step; } set { step = value; OnPropertiesChanged(); } }
        /// <summary>
        /// ShowTitle and PercentView have no effect here, and the bar is a plain ProgressBar with
        /// no text. DevExpress draws a title on the bar, as a percentage when PercentView is set.
        /// </summary>
        public bool ShowTitle { get; set; }
        public bool PercentView { get; set; } = true;
        protected override void OnPropertiesChanged() { (OwnerEdit as ProgressBarControl)?.ApplyProperties(); }
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItem
    {
        /// <summary>
        /// MarqueeAnimationSpeed is never copied to the ProgressBar's own MarqueeAnimationSpeed in
        /// this stub, so the bar keeps the WinForms default speed. DevExpress applies this value to
        /// the animation.
        /// </summary>
        public int MarqueeAnimationSpeed { get; set; } = 100;
        public bool ShowTitle { get; set; }
    }
}
