/*
 * Shows the fields of a queued job or task as label/value rows in a list with its header hidden.
 * LoadQueuedItemDetails always clears the list first, so passing a null process leaves it empty.
 * AddItem turns null values into empty cells.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ReplayManagerAPI;

namespace ReplayManagerExplorer.UI.Controls
{
    /// <summary>
    /// Details tab of the queued items list: the fields of the job or task selected in the grid.
    /// </summary>
    public class XtraTaskDetails : XtraUserControl
    {
        private readonly ListView detailsList;

        public XtraTaskDetails()
        {
            detailsList = new ListView();
            detailsList.Dock = DockStyle.Fill;
            detailsList.View = View.Details;
            detailsList.FullRowSelect = true;
            detailsList.HeaderStyle = ColumnHeaderStyle.None;
            detailsList.Columns.Add("Item", 140);
            detailsList.Columns.Add("Value", 400);
            this.Controls.Add(detailsList);
            this.Name = "XtraTaskDetails";
            this.Size = new Size(540, 200);
        }

        public void ClearAllItems()
        {
            detailsList.Items.Clear();
        }

        public void LoadQueuedItemDetails(AsyncProcess proc)
        {
            ClearAllItems();
            if (proc == null)
            {
                return;
            }
            AddItem("Title", proc.TaskTitle);
            AddItem("Description", proc.TaskSubtitle);
            AddItem("Queue", proc.ParentQueue);
            AddItem("Queue Position", proc.QueueOrder);
            AddItem("Extension", proc.Extension);
            AddItem("Status", proc.Status);
            // Example: CurrentStep 3 and TotalSteps 10 give "3 of 10".
            AddItem("Progress", string.Format("{0} of {1}", proc.CurrentStep, proc.TotalSteps));
            AddItem("Created", proc.TimeCreated);
            AddItem("Completed", proc.TimeComplete);
            // The failure row appears only for failed items, so an item that has not failed shows
            // no empty reason row.
            if (proc.IsFailed)
            {
                AddItem("Failure Reason", proc.FailureReason);
            }
        }

        private void AddItem(string name, object value)
        {
            detailsList.Items.Add(new ListViewItem(new[] { name, value == null ? string.Empty : value.ToString() }));
        }
    }
}
