/*
 * Keeps saved connections as a tree in the current user's registry, one subkey per item, each with
 * an ItemType value that names Folder or Server. LoadConnections walks the subkeys of a base key,
 * hands each one to the folder or server loader according to that value, and marks each loaded
 * item as saved. An item's own key is found recursively: it is opened or created by Name under its
 * parent's key, and the chain ends at the base Servers key. Assigning Parent moves the item in
 * memory, and if it was saved, its registry subtree is deleted and rewritten under the new parent.
 * UpgradeToXml copies the loaded tree into the XML connection store.
 */
using ReplayManagerCommon.UI.Legacy;

namespace ReplayManagerCommon.UI.Legacy
{
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

	using Microsoft.Win32;

    /// <summary>
    /// A node in the registry-backed tree of saved connections, where a folder holds child items
    /// and each item is one subkey under HKCU Software\Galnoren\ReplayManager\Servers.
    /// </summary>
    public abstract class ConnectionItemBase
	{
		//
		// Fields
		//

		// Used to prevent adding the same item multiple times to registry.
		protected bool ItemIsSaved = false;

		/// <summary>
		/// Together with the next two constants, this gives the key path under HKEY_CURRENT_USER
		/// that GetBaseServerKey opens or creates. The last key, Servers, holds the top-level
		/// items.
		/// </summary>
		private const string REGNAME_CompanyKeyName = "SOFTWARE\\Galnoren";

		private const string REGNAME_DefaultAppName = "ReplayManager";

		private const string REGNAME_BaseKeyName = "Servers";

		/// <summary>
		/// Value name that SaveBaseData writes and LoadConnections reads; its text must match a
		/// ConnectionItemType member name, or the key is skipped on load.
		/// </summary>
		private const string REGNAME_ItemType = "ItemType";

		/// <summary>
		/// The first .* is greedy, so group 1 captures only the text after the last backslash; a
		/// key named ...\Servers\Home yields "Home".
		/// </summary>
		protected static Regex nameRegex = new Regex(@".*\\(.*)", RegexOptions.Compiled);

		private readonly ConnectionItemType itemType;

		private ConnectionItemBase parent;

		/// <summary>
		/// Stays null until a first child is attached, and GetChildNodes passes that null on to
		/// callers.
		/// </summary>
		protected List<ConnectionItemBase> childNodes;

		/// <summary>
		/// Subkey name that RemoveItem deletes under the parent key.
		/// </summary>
		protected string KeyName;

		//
		// Constructors
		//

		protected ConnectionItemBase(ConnectionItemType type, ConnectionItemBase parent, string keyName)
		{
			this.itemType = type;
			// Goes through the Parent setter, so the parent's child support is checked and this
			// item joins its childNodes; ItemIsSaved is still false here, so nothing is written to
			// the registry.
			this.Parent = parent;
			this.KeyName = keyName;
		}

		//
		// Properties
		//

		public abstract bool SupportsChildItems
		{
			get;
		}

		public ConnectionItemType ItemType
		{
			get
			{
				return itemType;
			}
		}

		public virtual string Name
		{
			get;
			protected set;
		}

		public virtual ConnectionItemBase Parent
		{
			get
			{
				return this.parent;
			}

			set
			{
				ConnectionItemBase oldParent = this.parent;
				ConnectionItemBase newParent = value;
				// Captured before RemoveItem clears ItemIsSaved, so the save after the move still
				// runs.
				bool wasSaved = this.ItemIsSaved;

				// Check if target parent supports child nodes
				if (newParent != null && !newParent.SupportsChildItems)
				{
					// Thrown before any state changes, so a rejected move leaves both trees as
					// they were.
					throw new InvalidOperationException(string.Format("Target parent (type = {0}) doesn't support children.",
						newParent.GetType().ToString()));
				}

				// Check if old parent is different from new parent
				if (!object.ReferenceEquals(oldParent, newParent))
				{
					// Remove item from old saved tree (if exists)
					if (oldParent != null &&
						oldParent.childNodes != null)
					{
						oldParent.childNodes.Remove(this);
					}

					// Remove item from registry (if saved)
					if (wasSaved)
					{
						// Runs while this.parent still references the old parent, so
						// GetParentRegKey resolves the old location and the whole subtree is
						// deleted there.
						RemoveItem(true);
					}

					// Add item to new tree node
					if (newParent != null)
					{
						if (newParent.childNodes == null)
						{
							newParent.childNodes = new List<ConnectionItemBase>();
						}

						// Keeps the child list free of duplicates if the item is already listed.
						if (!newParent.childNodes.Contains(this))
						{
							newParent.childNodes.Add(this);
						}
					}

					// Set new parent
					this.parent = newParent;

					// Save item for new parent
					if (wasSaved)
					{
						// Passes true because the whole subtree was deleted above, so every
						// descendant must be written again.
						this.SaveItem(true);
					}
				}
			}
		}

		public virtual string Path
		{
			get
			{
				// Folders end with a backslash and items without a parent start with one; a root
				// folder "Games" gives \Games\, and a server "S1" inside it gives \Games\S1.
				if (Parent == null)
				{
					if (ItemType == ConnectionItemType.Folder)
					{
						return string.Format(@"\{0}\", this.Name);
					}
					else
					{
						return string.Format(@"\{0}", this.Name);
					}
				}
				else
				{
					if (ItemType == ConnectionItemType.Folder)
					{
						return string.Format(@"{0}{1}\", this.Parent.Path, this.Name);
					}
					else
					{
						return string.Format(@"{0}{1}", this.Parent.Path, this.Name);
					}
				}
			}
		}

		public virtual string ID
		{
			get;
			protected set;
		}

		public virtual string ParentID
		{
			get
			{
				if (this.Parent == null)
					return null;
				else
					return this.Parent.ID;
			}
		}

		//
		// Methods
		//

		public virtual IList<ConnectionItemBase> GetChildNodes()
		{
			// Returns null rather than an empty list when no child has ever been attached, so
			// callers must check for null.
			if (this.childNodes == null)
			{
				return null;
			}
			else
			{
				return this.childNodes.AsReadOnly();
			}
		}

		/// <summary>
		/// Loads all defined connections with subitems.
		/// </summary>
		/// <returns>Read-only generic collection of loaded items.</returns>
		public static IList<ConnectionItemBase> LoadConnections()
		{
			return LoadConnections(GetBaseServerKey(false), null);
		}

		protected static IList<ConnectionItemBase> LoadConnections(RegistryKey baseKey, ConnectionItemBase parentItem)
		{
            
			List<ConnectionItemBase> items = new List<ConnectionItemBase>();

			// Iterates over a copy of the subkey names.
			foreach (string keyName in new List<string>(baseKey.GetSubKeyNames()))
			{
                using (RegistryKey childKey = baseKey.OpenSubKey(keyName))
				{
					// Yields null both when the value is missing and when it is not a string, so
					// both cases are skipped below.
					string itemTypeName = childKey.GetValue(REGNAME_ItemType, null) as string;

					// Check if the current key is a folder or server
					if (string.IsNullOrEmpty(itemTypeName))
					{
						continue;
					}
					else if (Enum.IsDefined(typeof(ConnectionItemType), itemTypeName) == false)
					{
						continue;
					}
					else
					{
						ConnectionItemType itemType = (ConnectionItemType)Enum.Parse(typeof(ConnectionItemType), itemTypeName);
						ConnectionItemBase item = null;

						switch (itemType)
						{
							case ConnectionItemType.Folder:
							{
								// Load a connection folder with its child nodes
								// and attach it to the tree
								item = ConnectionItemFolder.LoadFromRegKey(childKey, parentItem);
                                break;
							}

							case ConnectionItemType.Server:
							{
								// Load a connection server and attach it to the
								// tree
								item = ConnectionItemServer.LoadFromRegKey(childKey, parentItem);
                                break;
							}

							// The item stays null here, so a key marked Invalid is left out of the
							// result.
							case ConnectionItemType.Invalid:
							{
								// Ignore this key
								break;
							}
						}

						if (item != null)
						{
							// Marks the item as saved so that later moves and removals also update
							// the registry.
							item.ItemIsSaved = true;
							items.Add(item);
						}
					}
				}
			}

			return items.AsReadOnly();
		}

		/// <summary>
		/// With false, DeleteSubKey throws if the key still has subkeys; any exception returns
		/// false and leaves ItemIsSaved unchanged.
		/// </summary>
		public virtual bool RemoveItem(bool forceDeletionOfSubItems)
		{
			try
			{
				RegistryKey parent = GetParentRegKey(true);

				if (forceDeletionOfSubItems)
				{
					parent.DeleteSubKeyTree(this.KeyName);
				}
				else
				{
					parent.DeleteSubKey(this.KeyName);
				}

				ItemIsSaved = false;

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool RemoveItem()
		{
			return RemoveItem(false);
		}

		public bool SaveItem(bool saveAllSubItems)
		{
			using (RegistryKey myRegKey = GetRegKey(true))
			{
				// The && short-circuits, so the subclass SaveItem is skipped when the ItemType
				// value could not be written.
				bool allNodesSaved = SaveBaseData(myRegKey) && SaveItem(myRegKey);

				if (saveAllSubItems && this.childNodes != null)
				{
					// A failing child does not stop the loop; the remaining children are still
					// saved, and only the overall result becomes false.
					foreach (ConnectionItemBase childItem in childNodes)
					{
						if (!childItem.SaveItem(saveAllSubItems))
						{
							allNodesSaved = false;
						}
					}
				}

				return allNodesSaved;
			}
		}

		protected virtual bool SaveBaseData(RegistryKey key)
		{
			try
			{
				key.SetValue(REGNAME_ItemType, itemType.ToString());

				// Set before Flush, so the item counts as saved even if the flush then throws and
				// false is returned.
				ItemIsSaved = true;

				// Flush data to the registry
				key.Flush();

				return true;
			}
			catch
			{
				// Failure
				return false;
			}
		}

		protected abstract bool SaveItem(RegistryKey key);

		//
		// Static methods
		//
		public static bool CheckIfItemExists(string path)
		{
			try
			{
				if (string.IsNullOrEmpty(path))
				{
					// Caught below, so a null or empty path simply returns false.
					throw new ArgumentNullException("path");
				}

				RegistryKey parentKey = GetBaseServerKey(false);

				// Separators and whitespace are trimmed from both ends before splitting;
				// "\Games\S1\" becomes the segments Games and S1, each opened in turn under
				// Servers.
				path = path.Trim('\\', ' ', '\t');

				string[] parts = path.Split('\\');

				foreach (string currentPart in parts)
				{
					parentKey = parentKey.OpenSubKey(currentPart, false);

					if (parentKey == null)
					{
						return false;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Reloads the whole tree from the registry on each call and searches it depth-first,
		/// returning the first item whose Name equals the argument exactly.
		/// </summary>
		public static ConnectionItemBase FindItem(string name)
		{
			return FindItem(LoadConnections(), name);
		}

		private static ConnectionItemBase FindItem(IList<ConnectionItemBase> items, string name)
		{
			foreach (ConnectionItemBase item in items)
			{
				if (item.Name.Equals(name))
				{
					return item;
				}
				else if (item.GetChildNodes() != null)
				{
					ConnectionItemBase subItem = FindItem(item.GetChildNodes(), name);

					if (subItem != null)
					{
						return subItem;
					}
				}
			}

			return null;
		}

		protected RegistryKey GetRegKey(bool writeAccess)
		{
			// Recurses up through the parents to the base key, so every ancestor key is opened or
			// created along the way.
			RegistryKey parent = GetParentRegKey(writeAccess);

			if (parent.GetSubKeyNames().Contains(Name))
			{
				return parent.OpenSubKey(Name, writeAccess);
			}
			else
			{
                return parent.CreateSubKey(Name, writeAccess ? RegistryKeyPermissionCheck.ReadWriteSubTree : RegistryKeyPermissionCheck.ReadSubTree);
			}
		}

		protected RegistryKey GetParentRegKey(bool writeAccess)
		{
			if (this.Parent == null)
			{
				return GetBaseServerKey(writeAccess);
			}
			else
			{
				return this.Parent.GetRegKey(writeAccess);
			}
		}

		protected static RegistryKey GetBaseServerKey(bool writeAccess)
		{
			// Uses CreateSubKey even for read access, so missing keys are created on each call;
			// the two intermediate keys are disposed, and the caller owns the returned key.
			using (RegistryKey companyKey = Registry.CurrentUser.CreateSubKey(REGNAME_CompanyKeyName))
			{
				using (RegistryKey parentKey = companyKey.CreateSubKey(REGNAME_DefaultAppName))
				{
					RegistryKey childKey;

					if (writeAccess)
					{
						childKey = parentKey.CreateSubKey(REGNAME_BaseKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree);
					}
					else
					{
						childKey = parentKey.CreateSubKey(REGNAME_BaseKeyName, RegistryKeyPermissionCheck.ReadSubTree);
					}

					return childKey;
				}
			}
		}

		protected static string GetNameFromKey(RegistryKey key)
		{
			return nameRegex.Match(key.Name).Groups[1].Value;
		}

		public override string ToString()
		{
			return this.Name;
		}

		//
		// Upgrade
		//

		public static void UpgradeToXml()
		{
			// Load existing connections
			IList<ConnectionItemBase> items = ConnectionItemBase.LoadConnections();

			// Get the root of the connection store
            XmlConnectionFolder newRoot = XmlConnectionStore.Root;
			
			// Add all loaded items to the new root
			UpgradeToXml(ref newRoot, items);

			// Save the root
			XmlConnectionStore.Save();
		}

		/// <summary>
		/// Folders are converted with their children before being added to root; servers get an
		/// empty string as the first text argument; items of any other type are dropped.
		/// </summary>
		private static void UpgradeToXml(ref XmlConnectionFolder root, IList<ConnectionItemBase> items)
		{
			foreach (ConnectionItemBase item in items)
			{
				if (item.ItemType == ConnectionItemType.Folder)
				{
					// Create converted folder
					XmlConnectionFolder subitem = new XmlConnectionFolder(root, item.Name);

					// Get all child items
					IList<ConnectionItemBase> childs = item.GetChildNodes();

					// Upgrade child items
					if (childs != null)
					{
						UpgradeToXml(ref subitem, childs);
					}

					// Add converted folder to root
					root.SubFolders.Add(subitem);
				}
				else if (item.ItemType == ConnectionItemType.Server)
				{
					// Create converted server
					XmlConnectionServer server = new XmlConnectionServer(root, string.Empty, item.Name, ((ConnectionItemServer)item).RememberPassword);

					// Add converted server to root
					root.Servers.Add(server);
				}
			}
		}
	}
}
