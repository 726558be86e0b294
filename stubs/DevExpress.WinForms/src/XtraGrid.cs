// Stand-in for DevExpress.XtraGrid (not served by any registry): a grid control whose view shows a bound list
// in a System.Windows.Forms.DataGridView in virtual mode. Bound columns read the record's property named by
// FieldName; unbound columns ask CustomUnboundColumnData; the focused row and column changes are raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public class ViewRepositoryCollection : List<BaseView>
    {
        public new void AddRange(IEnumerable<BaseView> views) { base.AddRange(views); }
    }

    /// <summary>Shows its main view; DataSource is the list the view shows.</summary>
    public class GridControl : Control, ISupportInitialize
    {
        private BaseView mainView;
        private object dataSource;

        public GridControl() { }

        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        /// <summary>
        /// UseEmbeddedNavigator is only stored in this stub and nothing reads it, so no record
        /// navigator appears, unlike DevExpress, which shows a navigator bar under the view when it
        /// is true.
        /// </summary>
        public bool UseEmbeddedNavigator { get; set; }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value == null) return;
                value.GridControl = this;
                Controls.Clear();
                Controls.Add(value.ViewControl);
                value.Refresh();
            }
        }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; RefreshDataSource(); }
        }

        internal IList List
        {
            get
            {
                object source = dataSource is IListSource ? ((IListSource)dataSource).GetList() : dataSource;
                return source as IList ?? (source is IEnumerable ? ((IEnumerable)source).Cast<object>().ToList() : null);
            }
        }

        public void RefreshDataSource() { mainView?.Refresh(); }
        public void ForceInitialize() { mainView?.Refresh(); }
        /// <summary>
        /// BeginInit does nothing in this stub, and Refresh still runs on every column change in
        /// between; only EndInit triggers one more refresh.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { mainView?.Refresh(); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public DefaultBoolean AllowGroup { get; set; }
        public DefaultBoolean AllowSort { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowInCustomizationForm { get; set; } = true;
        public bool AllowMoveToCustomizationForm { get; set; } = true;
    }

    public class GridColumn : Component
    {
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;

        internal GridView View { get; set; }
        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string Name { get; set; } = "";
        public Data.UnboundColumnType UnboundType { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public SortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public int MinWidth { get; set; } = 20;
        public int AbsoluteIndex { get { return View == null ? -1 : View.Columns.IndexOf(this); } }

        public int Width { get { return width; } set { width = value; View?.Refresh(); } }
        public bool Visible { get { return visible; } set { visible = value; if (value && visibleIndex < 0) visibleIndex = View == null ? 0 : View.Columns.Count(c => c.Visible); View?.Refresh(); } }
        public int VisibleIndex { get { return visible ? visibleIndex : -1; } set { visibleIndex = value; visible = value >= 0; View?.Refresh(); } }
        public string GetCaption() { return string.IsNullOrEmpty(Caption) ? FieldName : Caption; }
        public override string ToString() { return GetCaption(); }
    }

    public class GridColumnCollection : List<GridColumn>
    {
        private readonly GridView view;
        internal GridColumnCollection(GridView view) { this.view = view; }
        public new void Add(GridColumn column) { column.View = view; base.Add(column); view.Refresh(); }
        public void AddRange(GridColumn[] columns) { foreach (GridColumn column in columns) { column.View = view; base.Add(column); } view.Refresh(); }
        public GridColumn ColumnByFieldName(string fieldName) { return this.FirstOrDefault(c => c.FieldName == fieldName); }
        public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle) { PrevFocusedRowHandle = prevFocusedRowHandle; FocusedRowHandle = focusedRowHandle; }
        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
        { Column = column; ListSourceRowIndex = listSourceRowIndex; Row = row; Value = value; IsGetData = isGetData; }
        public GridColumn Column { get; private set; }
        public int ListSourceRowIndex { get; private set; }
        public object Row { get; private set; }
        public object Value { get; set; }
        public bool IsGetData { get; private set; }
        public bool IsSetData { get { return !IsGetData; } }
    }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);

    public class ColumnEventArgs : EventArgs
    {
        public ColumnEventArgs(GridColumn column) { Column = column; }
        public GridColumn Column { get; private set; }
    }
    public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);

    public abstract class BaseView : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { Refresh(); }

        public GridControl GridControl { get; set; }
        public string Name { get; set; } = "";
        internal abstract Control ViewControl { get; }
        public abstract void Refresh();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridViewAppearances
    {
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    }

    public class GridOptionsView
    {
        /// <summary>
        /// ShowGroupPanel and ShowIndicator are stored but never read here, so no group panel is
        /// drawn and rows cannot be grouped, unlike DevExpress, which shows the group panel by
        /// default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
    }

    /// <summary>Shows the grid's list in a virtual-mode DataGridView, one row per record.</summary>
    public class GridView : BaseView
    {
        private readonly DataGridView grid = new DataGridView();
        private int focusedRowHandle = int.MinValue + 1;
        private bool refreshing;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            // The DataGridView is read-only, so OptionsColumn.AllowEdit and ReadOnly have no
            // effect and cells cannot be edited in place, unlike a DevExpress GridView, which is
            // editable by default.
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToOrderColumns = true;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.RowHeadersWidth = 20;
            grid.BackgroundColor = SystemColors.Window;
            grid.CellValueNeeded += (s, e) => e.Value = GetCellText(e.RowIndex, (GridColumn)grid.Columns[e.ColumnIndex].Tag);
            grid.CurrentCellChanged += (s, e) => { if (!refreshing) SetFocused(grid.CurrentCell == null ? InvalidRowHandle : grid.CurrentCell.RowIndex); };
            grid.ColumnWidthChanged += (s, e) => { GridColumn column = (GridColumn)e.Column.Tag; if (column != null && !refreshing) { column.Width = e.Column.Width; ColumnWidthChanged?.Invoke(this, new ColumnEventArgs(column)); } };
            grid.ColumnDisplayIndexChanged += (s, e) => { if (!refreshing) ColumnPositionChanged?.Invoke(this, EventArgs.Empty); };
            grid.CellDoubleClick += (s, e) => GridControl?.GetType().GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(GridControl, new object[] { EventArgs.Empty });
            grid.RowPrePaint += (s, e) =>
            {
                if (OptionsView.EnableAppearanceEvenRow || Appearance.EvenRow.Options.UseBackColor)
                    if (e.RowIndex % 2 == 0 && !Appearance.EvenRow.BackColor.IsEmpty)
                        grid.Rows[e.RowIndex].DefaultCellStyle.BackColor = Appearance.EvenRow.BackColor;
            };
        }

        public GridView(GridControl grid) : this() { GridControl = grid; }

        public const int InvalidRowHandle = int.MinValue + 1;

        public GridColumnCollection Columns { get; private set; }
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        /// <summary>
        /// ShowButtonMode is only stored in this stub and changes nothing on screen.
        /// </summary>
        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public int RowCount { get { return grid.RowCount; } }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        /// <summary>
        /// This stub raises CustomUnboundColumnData only to get values (IsGetData is always true),
        /// never with IsSetData, since cells cannot be edited.
        /// </summary>
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event EventHandler ColumnPositionChanged;
        public event ColumnEventHandler ColumnWidthChanged;

        internal override Control ViewControl { get { return grid; } }

        public int FocusedRowHandle
        {
            get { return focusedRowHandle; }
            set
            {
                if (value >= 0 && value < grid.RowCount && grid.Columns.Count > 0)
                {
                    int column = grid.CurrentCell != null ? grid.CurrentCell.ColumnIndex : FirstVisibleColumn();
                    if (column >= 0) grid.CurrentCell = grid.Rows[value].Cells[column];
                }
                SetFocused(value);
            }
        }

        private int FirstVisibleColumn()
        {
            foreach (DataGridViewColumn column in grid.Columns)
                if (column.Visible) return column.Index;
            return -1;
        }

        private void SetFocused(int handle)
        {
            if (handle == focusedRowHandle) return;
            int previous = focusedRowHandle;
            focusedRowHandle = handle;
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, handle));
        }

        /// <summary>
        /// In this stub a row handle is simply the index into the bound list, because rows are
        /// never sorted, grouped or filtered; in DevExpress a handle is a view position that can
        /// differ from the list index.
        /// </summary>
        public object GetRow(int rowHandle)
        {
            IList list = GridControl == null ? null : GridControl.List;
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column) { return GetValue(rowHandle, column); }
        public object GetFocusedRow() { return GetRow(focusedRowHandle); }

        /// <summary>The handle of the first row whose field has the value (InvalidRowHandle if none).</summary>
        public int LocateByValue(string fieldName, object value)
        {
            IList list = GridControl == null ? null : GridControl.List;
            if (list == null) return InvalidRowHandle;
            for (int i = 0; i < list.Count; i++)
                if (Equals(FieldValue(list[i], fieldName), value))
                    return i;
            return InvalidRowHandle;
        }

        private static object FieldValue(object record, string fieldName)
        {
            if (record == null || string.IsNullOrEmpty(fieldName)) return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(record).Find(fieldName, false);
            return property == null ? null : property.GetValue(record);
        }

        private object GetValue(int rowIndex, GridColumn column)
        {
            object record = GetRow(rowIndex);
            if (record == null || column == null) return null;
            if (column.UnboundType == Data.UnboundColumnType.Bound)
                return FieldValue(record, column.FieldName);
            CustomColumnDataEventArgs args = new CustomColumnDataEventArgs(column, rowIndex, record, null, true);
            CustomUnboundColumnData?.Invoke(this, args);
            return args.Value;
        }

        private object GetCellText(int rowIndex, GridColumn column)
        {
            object value = GetValue(rowIndex, column);
            if (value != null && !string.IsNullOrEmpty(column.DisplayFormat.FormatString) && value is IFormattable)
                return ((IFormattable)value).ToString(column.DisplayFormat.FormatString, null);
            return value;
        }

        /// <summary>Rebuilds the grid's columns and row count from the columns and the list.</summary>
        public override void Refresh()
        {
            refreshing = true;
            try
            {
                List<GridColumn> visible = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
                bool same = grid.Columns.Count == visible.Count && visible.Select((c, i) => grid.Columns[i].Tag == c).All(b => b);
                if (!same)
                {
                    grid.Columns.Clear();
                    // Every column is NotSortable and SortOrder and SortIndex are never read, so
                    // clicking a header does not sort, unlike DevExpress, where clicking a header
                    // sorts by that column.
                    foreach (GridColumn column in visible)
                        grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = column.GetCaption(), Name = column.Name, Width = column.Width, Tag = column, SortMode = DataGridViewColumnSortMode.NotSortable });
                    grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                }
                IList list = GridControl == null ? null : GridControl.List;
                grid.RowCount = list == null ? 0 : list.Count;
                grid.Invalidate();
            }
            finally { refreshing = false; }
            if (grid.RowCount == 0) SetFocused(InvalidRowHandle);
            else if (focusedRowHandle < 0 || focusedRowHandle >= grid.RowCount) FocusedRowHandle = 0;
        }

        public void BestFitColumns()
        {
            foreach (DataGridViewColumn column in grid.Columns)
                ((GridColumn)column.Tag).Width = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
            if (!OptionsView.ColumnAutoWidth)
                grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>Writes the columns' order, visibility and widths.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            // The layout is written as plain text, one tab-separated line per column (name,
            // display index or -1, width), not as the XML that DevExpress writes, so layouts saved
            // by either one cannot be read by the other.
            StreamWriter writer = new StreamWriter(stream);
            foreach (GridColumn column in Columns)
            {
                DataGridViewColumn shown = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == column);
                writer.WriteLine("{0}\t{1}\t{2}", column.Name, shown == null ? -1 : shown.DisplayIndex, column.Width);
            }
            writer.Flush();
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
            stream.Position = 0;
            StreamReader reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split('\t');
                GridColumn column = parts.Length == 3 ? Columns.FirstOrDefault(c => c.Name == parts[0]) : null;
                if (column == null) continue;
                column.VisibleIndex = int.Parse(parts[1]);
                column.Width = int.Parse(parts[2]);
            }
            stream.Position = 0;
            Refresh();
        }

        /// <summary>
        /// Both customization methods are empty in this stub, while DevExpress shows or hides the
        /// column Customization Form.
        /// </summary>
        public void HideCustomization() { }
        public void ShowCustomization() { }

        public object GetViewInfo() { return new ViewInfo.GridViewInfo(grid); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class ViewRectangles
    {
        internal ViewRectangles(Rectangle rect) { ViewRect = rect; }
        public Rectangle ViewRect { get; private set; }
    }

    public class GridViewRects
    {
        internal GridViewRects(Rectangle rect) { View = new ViewRectangles(rect); }
        public ViewRectangles View { get; private set; }
    }

    /// <summary>Where the view lies: its client rectangle in the grid control.</summary>
    public class GridViewInfo
    {
        internal GridViewInfo(Control view) { ViewRects = new GridViewRects(view.Bounds); }
        public GridViewRects ViewRects { get; private set; }
    }
}
