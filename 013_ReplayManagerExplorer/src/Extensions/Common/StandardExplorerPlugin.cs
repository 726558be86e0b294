/*
 * Base for explorer plugins whose name, description, help file and matching server extension name
 * are read from a resource table in this class's assembly. The subclass creates the navigation
 * control on first request, after which LoadConfiguration sets it up; every request also hands the
 * plugin's data source to the control or its main pane when either accepts one. Activation
 * refreshes the main pane's component items, unloading clears them, and new backup dialogs are
 * passed to the pane's backup-dialog hook when present.
 */
using System;
using System.Text;
using ReplayManagerAPI.Extension;
using System.Resources;
using System.Reflection;
using System.Windows.Forms;
using ReplayManagerExplorer.UI;
using ReplayManagerExplorer.UI.Dialogs;

namespace ReplayManagerExplorer.Extensions.Common
{
	public abstract class StandardExplorerPlugin : ExplorerGUIPlugin
	{
		#region Resource String Keys
		protected const string STR_MatchingExtensionName = "MatchingExtensionName";
		protected const string STR_PluginName = "PluginName";
		protected const string STR_PluginDescription = "PluginDescription";
		protected const string STR_PluginHelpFile = "PluginHelpFile";
		#endregion

		protected NavExplorerControl localPlugin;

		protected ResourceManager resources;

		protected abstract NavExplorerControl CreateNavigationControl();

		protected StandardExplorerPlugin(string resourceName)
		{
			// GetExecutingAssembly is this base class's assembly, not the derived plugin's, so the
			// named resources must live there.
			Assembly asm = Assembly.GetExecutingAssembly();
			resources = new ResourceManager(resourceName, asm);
		}

		protected override void Activated()
		{
			base.Activated();
			// Relies on GetNavigationControl having created localPlugin first.
			ExtensionBaseMainPane pane = localPlugin.MainPane as ExtensionBaseMainPane;
			if (pane != null)
				pane.UpdateComponentItems();
		}

		public override void UpdateGui()
		{
		}

		public override void UnloadConfiguration()
		{
			base.UnloadConfiguration();
			if (localPlugin != null)
			{
				ExtensionBaseMainPane pane = localPlugin.MainPane as ExtensionBaseMainPane;
				if (pane != null)
					pane.ComponentItems.Items.Clear();
			}
		}

		public override string GetServerExtensionName()
		{
			return resources.GetString(STR_MatchingExtensionName);
		}

		public override string GetName()
		{
			return resources.GetString(STR_PluginName);
		}

		public override string GetDescription()
		{
			return resources.GetString(STR_PluginDescription);
		}

		public override string GetHelpFile()
		{
			return resources.GetString(STR_PluginHelpFile);
		}

		public override NavExplorerControl GetNavigationControl()
		{
			if (localPlugin == null)
			{
				localPlugin = CreateNavigationControl();
				LoadConfiguration(); // This will setup the navigation control based off the configuration settings.
			}

			// Runs on every call, so a data source set after the control was created still reaches
			// it.
			SetDataSourceOnNavControl();

			return localPlugin;
		}

		private void SetDataSourceOnNavControl()
		{
			if (localPlugin == null || RMDataSource == null)
				return;

			IRMDataSourceCapable capable = null;
			// The control itself takes precedence over its main pane when both accept a data
			// source.
			if (localPlugin is IRMDataSourceCapable)
				capable = localPlugin as IRMDataSourceCapable;
			else if (localPlugin.MainPane is IRMDataSourceCapable)
				capable = localPlugin.MainPane as IRMDataSourceCapable;

			// Skips the setter when the control already holds this data source.
			if (capable != null && capable.RMDataSource != RMDataSource)
			{
				capable.SetRmDataSurce(RMDataSource);
			}
		}

		public override BackupMain GetNewBackupDialog(RMBackupSet backupSet)
		{
			BackupMain dialog = new BackupMain(GetName(), GetServerExtensionName());
			if (backupSet != null)
				dialog.BackupSet = new ReplayManagerExplorer.Data.RMBackupSetWrapperInfo(backupSet);

			ExtensionBaseMainPane pane = localPlugin.MainPane as ExtensionBaseMainPane;

			if (pane != null && pane.InterfacePrepareBackupDialog != null)
				pane.InterfacePrepareBackupDialog.ConfigureBackupDialog(dialog);
				

			return dialog;
		}
	}
}
