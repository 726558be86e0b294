/*
 * Provides a one-link navigation-bar group that transports the selected restore points to a
 * server. OnSelectionChanged hides the group when no restore point is selected, sets the link's
 * visibility from the supported actions, and enables it only when every selected point qualifies.
 * The click handler moves onto the nav bar's UI thread, builds a MoveRestorePointProcess from the
 * selection and host, and runs it in a modal progress dialog only if the process reports itself
 * valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer;
using ReplayManagerExplorer.Common;
using ReplayManagerExplorer.Common.Processes;
using ReplayManagerExplorer.Extensions.Common;
using ReplayManagerExplorer.Properties;

namespace ReplayManagerExplorer.UI.ActionGroups
{
	public class TransportActionGroup : IActionBarGroup
	{
		private ISelectedObject selected;

		private NavBarGroup navBarTransport;

		private NavBarItem btnTransport;

		/// <summary>
		/// May be null, in which case OnSelectionChanged shows the link regardless.
		/// </summary>
		private ISupportedActions InterfaceSupportedActions;

		public event EventHandler SelectedObjectModified;

		/// <summary>
		/// The link starts disabled, so it cannot be clicked until OnSelectionChanged has checked a
		/// selection.
		/// </summary>
		public TransportActionGroup(ISelectedObject selectionInterface, ISupportedActions supportedActions)
		{
			this.selected = selectionInterface;
			this.InterfaceSupportedActions = supportedActions;
			this.navBarTransport = new NavBarGroup();
			this.btnTransport = new NavBarItem();
			this.navBarTransport.Caption = "Transfer Restore Point";
			NavBarGroup navBarGroup = this.navBarTransport;
			bool[] expanded = new bool[] { true };
			navBarGroup.Expanded = expanded[0];
			this.navBarTransport.GroupCaptionUseImage = NavBarImage.Large;
			NavBarGroup navBarGroup1 = this.navBarTransport;
			NavBarItemLink[] navBarItemLink = new NavBarItemLink[] { new NavBarItemLink(this.btnTransport) };
			navBarGroup1.ItemLinks.AddRange(navBarItemLink);
			this.navBarTransport.Name = "navBarTransport";
			// The one-element arrays only carry false into NavigationPaneVisible and Enabled;
			// navBarGroup is the same object as navBarTransport.
			bool[] numArray = new bool[] { false };
			navBarGroup.NavigationPaneVisible = numArray[0];
			this.btnTransport.Caption = "Transport to Server";
			NavBarItem navBarItem = this.btnTransport;
			numArray = new bool[] { false };
			navBarItem.Enabled = numArray[0];
			this.btnTransport.Hint = "Export transportable snapshot data";
			this.btnTransport.Name = "btnTransport";
			this.btnTransport.SmallImage = Properties.Resources.data_copy;
			this.btnTransport.LinkClicked += new NavBarLinkEventHandler(this.btnTransport_LinkClicked);
		}

		/// <summary>
		/// False when no nav bar is attached or the lookup throws, so calls then run on the current
		/// thread.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		protected bool InvokeRequired
		{
			get
			{
				try
				{
					NavBarGroup target = this.GetActionBarGroup();
					return target != null && target.NavBar != null && target.NavBar.InvokeRequired;
				}
				catch
				{
				}
				return false;
			}
		}

		protected object Invoke(Delegate method, params object[] args)
		{
			return this.GetActionBarGroup().NavBar.Invoke(method, args);
		}

		private void btnTransport_LinkClicked(object sender, NavBarLinkEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(((MethodInvoker)delegate()
				{
					this.btnTransport_LinkClicked(sender, e);
				}), new object[0]);
				return;
			}
			RMBackupSet selectedBackupSet = this.selected.SelectedBackupSet;
			// The selected backup set is passed as it is, without a null check; IsValid decides
			// whether anything runs.
			MoveRestorePointProcess moveRestorePointProcess = new MoveRestorePointProcess(this.selected.RMDataSource.ServerHostName, this.selected.RMDataSource.RmsVersionInfo, this.selected.SelectedRestorePointList, selectedBackupSet);
			if (moveRestorePointProcess.IsValid())
			{
				using (AsyncProcessDialog asyncProcessDialog = new AsyncProcessDialog(moveRestorePointProcess))
				{
					asyncProcessDialog.ShowDialog();
				}
			}
		}

		public NavBarGroup GetActionBarGroup()
		{
			return this.navBarTransport;
		}

		public void OnSelectionChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(((MethodInvoker)delegate()
				{
					this.OnSelectionChanged(sender, e);
				}), new object[0]);
				return;
			}
			if (this.selected.SelectedRestorePointList.Count == 0)
			{
				this.navBarTransport.Visible = false;
				return;
			}
			this.navBarTransport.Visible = true;
			if (this.InterfaceSupportedActions != null)
			{
				this.btnTransport.Visible = this.InterfaceSupportedActions.Transport;
			}
			else
			{
				this.btnTransport.Visible = true;
			}
			// flag stays true only if every selected point is Successful, not imported and of
			// SnapshotType "Transportable"; the first point that fails ends the loop. Example: two
			// such points enable the link, while adding one imported point disables it.
			bool flag = true;
			foreach (RMRestorePoint selectedRestorePoint in this.selected.SelectedRestorePointList)
			{
				if (selectedRestorePoint.BackupState != BackupState.Successful)
				{
					flag = false;
					break;
				}
				else if (selectedRestorePoint.Imported)
				{
					flag = false;
					break;
				}
				else if (!String.Equals(selectedRestorePoint.SnapshotType, "Transportable"))
				{
					flag = false;
					break;
				}
			}
			this.btnTransport.Enabled = flag;
		}

		protected void OnSelectedObjectModified()
		{
			EventHandler selectedObjectModified = this.SelectedObjectModified;
			if (selectedObjectModified != null)
			{
				selectedObjectModified(this, new EventArgs());
			}
		}
	}
}
