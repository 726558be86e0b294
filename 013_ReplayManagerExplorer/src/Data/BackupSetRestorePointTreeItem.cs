/*
 * Turns backup sets and restore points into rows of one flat list, which a DevExpress TreeList
 * uses as its data source. Each row's ID and ParentID link restore point rows and placeholder rows
 * to their backup set's ID. LoadDataIntoTree builds the list in order: backup set rows, then rows
 * for successful or failed restore points, then optional "never run" placeholder rows, before
 * binding it to the tree. The display properties switch on the row kind so each kind shows its own
 * subject, time, status and image. GetBackupSet and GetRestorePoint read the underlying objects
 * back from a node, through its Tag or its bound record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using Galnoren.Common.Logging;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Exceptions;
using ReplayManagerCommon;

namespace ReplayManagerExplorer.Data
{
	/// <summary>
	/// Represents item in the list of backup sets and restores points
	/// </summary>
	public class BackupSetRestorePointTreeItem
	{
		#region private fields

		/// <summary>
		/// instance of RM BackupSet to use
		/// </summary>
		protected readonly RMBackupSet set;

		/// <summary>
		/// instance of RM RestorePoint to use
		/// </summary>
		protected readonly RMRestorePoint point;

		/// <summary>
		/// Type of this item
		/// </summary>
		protected readonly BackupSetRestorPointTreeItemType itemType;

		/// <summary>
		/// Fake parent ID of item
		/// </summary>
		protected Guid fakeParentID;

		/// <summary>
		/// Fake ID of item
		/// </summary>
		protected Guid fakeID;

		/// <summary>
		/// Fake subject
		/// </summary>
		protected string fakeSubject;

		#endregion

		#region constructors

		/// <summary>
		/// Builds a placeholder row: it chains to the three-argument constructor with a null
		/// subject, then fills in the subject only for FakeNeverRun; the other kinds keep the null
		/// subject.
		/// </summary>
		protected BackupSetRestorePointTreeItem(RMBackupSet bs, BackupSetRestorPointTreeItemType type)
			: this(bs, type, null)
		{
			switch (type)
			{
				case BackupSetRestorPointTreeItemType.BackupSet:
				case BackupSetRestorPointTreeItemType.RestorePoint:
				{
					break;
				}

				case BackupSetRestorPointTreeItemType.FakeNeverRun:
				{
					this.fakeSubject = @"New or scheduled backup set";
					break;
				}

				default:
				{
					return;
				}
			}
		}

		/// <summary>
		/// Only this constructor assigns fakeID, so placeholder rows get a fresh Guid each time.
		/// Rows from the public constructors leave fakeID as Guid.Empty and fakeSubject as null.
		/// </summary>
		protected BackupSetRestorePointTreeItem(RMBackupSet bs, BackupSetRestorPointTreeItemType type, string subject)
		{
			this.set = bs;
			this.point = null;
			this.fakeSubject = subject;
			this.itemType = type;
			this.fakeID = Guid.NewGuid();
		}

		public BackupSetRestorePointTreeItem(RMBackupSet bs)
		{
			set = bs;
			point = null;
			itemType = BackupSetRestorPointTreeItemType.BackupSet;
		}
		public BackupSetRestorePointTreeItem(RMRestorePoint rp)
		{
			set = null;
			point = rp;
			itemType = BackupSetRestorPointTreeItemType.RestorePoint;
		}

		#endregion


		public BackupSetRestorePointTreeItem CreateFakePoint()
		{
			return this.CreateFakePoint(null);
		}

		public BackupSetRestorePointTreeItem CreateFakePoint(RMRestorePoint point)
		{
			// Only a row made from a backup set can produce a placeholder; restore point rows and
			// placeholders get null.
			if (this.BackupSet == null || this.TreeItemType != BackupSetRestorPointTreeItemType.BackupSet)
			{
				return null;
			}

			// A placeholder is made only when the set has no restore point and its LastRun is
			// empty or not a parseable date. Passing a non-null point always yields null.
			if (point == null)
			{
				DateTime dt;
				if (string.IsNullOrEmpty(this.BackupSet.LastRun) || !DateTime.TryParse(this.BackupSet.LastRun, out dt))
				{
					return new BackupSetRestorePointTreeItem(this.BackupSet, BackupSetRestorPointTreeItemType.FakeNeverRun);
				}
			}

			return null;
		}

		#region public properties

		public BackupSetRestorPointTreeItemType TreeItemType
		{
			get { return itemType; }
		}
		public RMBackupSet BackupSet
		{
			get { return set; }
		}
		public RMRestorePoint RestorePoint
		{
			get { return point; }
		}
		/// <summary>
		/// Key of the row: the set ID for sets, the snapshot set ID for restore points, and the
		/// per-instance fakeID for placeholders.
		/// </summary>
		public object ID
		{
			get
			{
				switch (this.TreeItemType)
				{
					case BackupSetRestorPointTreeItemType.BackupSet:
					{
						return BackupSet.BackupSetID;
					}

					case BackupSetRestorPointTreeItemType.RestorePoint:
					{
						return this.RestorePoint.SnapshotSetID;
					}

					case BackupSetRestorPointTreeItemType.FakeNeverRun:
					{
						return this.fakeID;
					}

					default:
					{
						return Guid.Empty;
					}
				}
			}
		}
		/// <summary>
		/// Key of the row's parent: restore points and placeholders return their backup set's ID,
		/// while sets and unknown kinds return null and so have no parent.
		/// </summary>
		public object ParentID
		{
			get
			{
				switch (this.TreeItemType)
				{
					case BackupSetRestorPointTreeItemType.RestorePoint:
					{
						return this.RestorePoint.BackupSetID;
					}

					case BackupSetRestorPointTreeItemType.FakeNeverRun:
					{
						return this.BackupSet.BackupSetID;
					}
					default:
					{
						return null;
					}
				}
			}
		}

		public string BackupSubject
		{
			get {
				switch (TreeItemType)
				{
					case BackupSetRestorPointTreeItemType.BackupSet: {
						return set.BackupSubject;
					}
					case BackupSetRestorPointTreeItemType.RestorePoint: {
						// Successful and Failed get fixed wording; every other state shows the
						// enum name as text.
						switch (this.RestorePoint.BackupState)
						{
							case BackupState.Successful:
							{
								return @"Successful restore point";
							}

							case BackupState.Failed:
							{
								return @"Failed restore point";
							}

							case BackupState.DeleteInProgress:
							case BackupState.Invalid:
							default:
							{
								return this.RestorePoint.BackupState.ToString();
							}
						}
					}

					case BackupSetRestorPointTreeItemType.FakeNeverRun:
					{
						return fakeSubject;
					}
					default: {
						return null;
					}
				}
			}
		}

		/// <summary>
		/// A placeholder holds a backup set but still returns Guid.Empty here, so callers cannot
		/// use this value to link a placeholder to its set.
		/// </summary>
		public Guid BackupSetGuid
		{
			get
			{
				switch (this.TreeItemType)
				{
					case BackupSetRestorPointTreeItemType.BackupSet:
					{
						return this.BackupSet.BackupSetID;
					}

					case BackupSetRestorPointTreeItemType.RestorePoint:
					{
						return this.RestorePoint.BackupSetID;
					}

					case BackupSetRestorPointTreeItemType.FakeNeverRun:
					default:
					{
						return Guid.Empty;
					}
				}
			}
		}

		public string Extension
		{
			get
			{
				switch (this.TreeItemType)
				{
					case BackupSetRestorPointTreeItemType.BackupSet:
					{
						return this.BackupSet.Extension;
					}

					case BackupSetRestorPointTreeItemType.RestorePoint:
					case BackupSetRestorPointTreeItemType.FakeNeverRun:
					default:
					{
						return null;
					}
				}
			}
		}

		/// <summary>
		/// Returns object so one column can hold a DateTime for restore points and the text "Never"
		/// for placeholders. If Created cannot be parsed, the catch below returns null instead of
		/// throwing from the getter.
		/// </summary>
		public object CreationTime
		{
			get
			{
				try
				{
					switch (TreeItemType)
					{
						case BackupSetRestorPointTreeItemType.RestorePoint:
						{
							return DateTime.Parse(RestorePoint.Created);
						}

						case BackupSetRestorPointTreeItemType.FakeNeverRun:
						{
							return "Never";
						}

						case BackupSetRestorPointTreeItemType.BackupSet:
						default:
						{
							return null;
						}
					}
				}
				catch
				{
					return null;
				}
			}
		}

		public string Status
		{
			get {
				switch (TreeItemType)
				{
					case BackupSetRestorPointTreeItemType.RestorePoint:
					{

						// Appends a verification suffix to the point's own status text, e.g.
						// status text plus " (Verified)"; NotVerified, or any value not listed,
						// adds nothing.
						StringBuilder sb = new StringBuilder();
						sb.Append(RestorePoint.Status);
						switch (RestorePoint.Verified)
						{
							case VerificationState.Failed:
							{
								sb.Append(@" (Verification failed)");
								break;
							}
	
							case VerificationState.UnableToVerify:
							{
								sb.Append(@" (Unable to verify)");
								break;
							}

							case VerificationState.Success:
							{
								sb.Append(@" (Verified)");
								break;
							}

							case VerificationState.NotVerified:
							{
								break;
							}
						}

						return sb.ToString();
					}

					case BackupSetRestorPointTreeItemType.FakeNeverRun:
					{
						return @"Never Run";
					}
					case BackupSetRestorPointTreeItemType.BackupSet:
					default:
					{
						return string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Returns a position in the tree's image list, or -1 for an unknown row kind.
		/// </summary>
		public int ImageIndex
		{
			get
			{
				switch (this.TreeItemType)
				{
					case BackupSetRestorPointTreeItemType.BackupSet:
					{
						return 12;
					}

					case BackupSetRestorPointTreeItemType.RestorePoint:
					{
						switch (this.RestorePoint.BackupState)
						{
							case BackupState.Invalid:
							case BackupState.Failed:
							{
								return 9;
							}

							case BackupState.BackupInProgress:
							case BackupState.DeleteInProgress:
							{
								return 10;
							}

							case BackupState.Successful:
							default:
							{
								// Worked case: a Successful point that is Verified Success with a
								// FULL license gets 10; the same point with verification Failed,
								// UnableToVerify, or any non-FULL license gets 11.
								if (RestorePoint.Verified == VerificationState.UnableToVerify
								    || RestorePoint.Verified == VerificationState.Failed
									|| RestorePoint.LicenseType != RMRestorePoint.LicenseTypeEnum.FULL)
								{
									return 11;
								}
								else
								{
									return 10;
								}
							}
						}
					}
					
					case BackupSetRestorPointTreeItemType.FakeNeverRun:
					{
						return 13;
					}
					
					default:
					{
						return -1;
					}
				}
			}
		}

		#endregion


		public static RMBackupSet GetBackupSet(TreeListNode node)
		{
			return GetBackupSet(node, false);
		}

		/// <summary>
		/// The Tag wins over the bound data record. With checkParent, a node that yields no set is
		/// retried on its parent node through the one-argument overload, so the search goes at most
		/// one level up.
		/// </summary>
		public static RMBackupSet GetBackupSet(TreeListNode node, bool checkParent)
		{
			if (node == null)
			{
				return null;
			}

			object tag;
			if (node.Tag == null)
			{
				tag = node.TreeList.GetDataRecordByNode(node);
			}
			else
			{
				tag = node.Tag;
			}

			RMBackupSet set = null;

			if (tag is RMBackupSet)
			{
				set = tag as RMBackupSet;
			}
			else if (tag is BackupSetRestorePointTreeItem)
			{
				set = (tag as BackupSetRestorePointTreeItem).BackupSet;
			}
			
			if (checkParent && set == null && node.ParentNode != null)
			{
				set = GetBackupSet(node.ParentNode);
			}

			return set;
		}

		/// <summary>
		/// Uses the same Tag-or-record lookup as GetBackupSet but never looks at parent nodes.
		/// </summary>
		public static RMRestorePoint GetRestorePoint(TreeListNode node)
		{
			if (node == null)
			{
				return null;
			}

			object tag;
			if (node.Tag == null)
			{
				tag = node.TreeList.GetDataRecordByNode(node);
			}
			else
			{
				tag = node.Tag;
			}

			if (tag is RMRestorePoint)
			{
				return tag as RMRestorePoint;
			}
			else if (tag is BackupSetRestorePointTreeItem)
			{
				return (tag as BackupSetRestorePointTreeItem).RestorePoint;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Throws only for a null tree. The two sequences are copied into lists, so sorting here
		/// leaves the caller's collections in their original order. The returned list is the same
		/// object that becomes the tree's DataSource.
		/// </summary>
		public static List<BackupSetRestorePointTreeItem> LoadDataIntoTree(TreeList tree, IEnumerable<RMBackupSet> setList, IEnumerable<RMRestorePoint> pointList, bool createFakePoints)
		{
			if (tree == null)
			{
				throw new ArgumentNullException("tree");
			}

			List<BackupSetRestorePointTreeItem> retval = new List<BackupSetRestorePointTreeItem>();

			// Holds a lock on the node collection while the tree is cleared, rebuilt and rebound.
			lock (tree.Nodes)
			{
				tree.Nodes.Clear();

				Dictionary<Guid, RMBackupSet> setIDs = new Dictionary<Guid, RMBackupSet>();
				Dictionary<Guid, RMRestorePoint> pointIDs = new Dictionary<Guid, RMRestorePoint>();
				Dictionary<Guid, RMRestorePoint> fakeMap = new Dictionary<Guid, RMRestorePoint>();
				HashSet<Guid> unmatched = new HashSet<Guid>();

				List<RMBackupSet> setlist = new List<RMBackupSet>(setList);
				List<RMRestorePoint> pointlist = new List<RMRestorePoint>(pointList);

				setlist.Sort(SortReplayManagerApiObjects.SortBackupSetsNameThenTime);
				pointlist.Sort(SortReplayManagerApiObjects.SortRestorePointsByCreated);

				//add back up sets
				foreach (var set in setlist)
				{
					setIDs[set.BackupSetID] = set;
					// Every known set starts with a null entry, so its placeholder check later
					// runs with no restore point unless one is matched below.
					fakeMap[set.BackupSetID] = null;

					BackupSetRestorePointTreeItem item = new BackupSetRestorePointTreeItem(set);
					retval.Add(item);
				}

				//add restore points
				foreach (var point in pointlist)
				{
					pointIDs[point.SnapshotSetID] = point;

					// A point whose set is not in the list is recorded for logging. Its ID is then
					// added to setIDs so later points with that ID do not add it again.
					if (!setIDs.ContainsKey(point.BackupSetID))
					{
						unmatched.Add(point.BackupSetID);

						// Prevent duplicates
						setIDs[point.BackupSetID] = null;
					}
					else
					{
						RMRestorePoint fakeMapPoint;
						// Keeps the most recently created point per set. For example, if the
						// stored point was created at 10:00 and this one at 11:00, this one
						// replaces it; an equal or earlier time leaves the stored point.
						if (fakeMap.TryGetValue(point.BackupSetID, out fakeMapPoint) && fakeMapPoint != null)
						{
							var fake = DateTime.Parse(fakeMapPoint.Created);
							var point_dt = DateTime.Parse(point.Created);

							if (fake < point_dt)
							{
								fakeMap[point.BackupSetID] = point;
							}
						}
						else
						{
							fakeMap[point.BackupSetID] = point;
						}
					}

					// Points in any state count toward fakeMap above, but only Successful and
					// Failed points become rows.
					switch (point.BackupState)
					{
						case BackupState.Successful:
						case BackupState.Failed:
						{
							var item = new BackupSetRestorePointTreeItem(point);
							retval.Add(item);
							break;
						}

						case BackupState.Invalid:
						case BackupState.DeleteInProgress:
						default:
						{
							continue;
						}
					}
				}

				
				List<BackupSetRestorePointTreeItem> fakeEntries = new List<BackupSetRestorePointTreeItem>();

				// Placeholders are appended after all real rows. Only backup set rows have a
				// non-null BackupSet, so restore point rows are skipped here.
				if (createFakePoints)
				{
					// go back and create fake points for backup sets
					foreach (var item in retval)
					{
						if (item.BackupSet == null)
						{
							continue;
						}

						BackupSetRestorePointTreeItem fake;
						if (fakeMap.ContainsKey(item.BackupSet.BackupSetID))
						{
							fake = item.CreateFakePoint(fakeMap[item.BackupSet.BackupSetID]);
						}
						else
						{
							fake = item.CreateFakePoint();
						}

						if (fake != null)
						{
							fakeEntries.Add(fake);
						}
					}
				}

				if (fakeEntries.Count > 0)
				{
					retval.AddRange(fakeEntries);
				}

				// Writes one log line per missing set ID, describing the earliest-created point
				// that refers to it, since pointlist is sorted by creation time.
				foreach (Guid g in unmatched)
				{
					RMRestorePoint point = pointlist.FirstOrDefault(p => p.BackupSetID == g);
					if (point != null)
					{
						Logger.WriteLog("An orphaned restore point was found. Server = '{0}', Backup Set Subject = '{1}', SnapshotID = '{2}', BackupSetID = '{3}', Create Time = '{4}', Extension = '{5}'",
						                ExplorerMainRibbon.CurrentServer,
						                point.BackupSubject, point.SnapshotSetID, point.BackupSetID, point.Created.ToString(), point.Extension);
					}
				}

				// Binding errors are logged and swallowed, so the list is still returned.
				// ResumeLayout runs in the finally block so the tree's layout is not left
				// suspended after an exception.
				try
				{
					//block all layout calls into the tree
					tree.SuspendLayout();

					//list is the new data source for the tree
					tree.DataSource = retval;

					// refresh and expand all
					tree.RefreshDataSource();
					tree.ExpandAll();
				}
				catch (Exception e)
				{
					Logger.WriteLog("Error adding items to the tree: {0}", e);
				}
				finally
				{
					//unblock tree refreshes
					tree.ResumeLayout();
				}
			}

			return retval;
		}
	}
}
