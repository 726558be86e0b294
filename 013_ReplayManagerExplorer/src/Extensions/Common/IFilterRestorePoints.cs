/*
 * Tests whether a restore point, given with its backup set or as a tree node, holds components
 * from a list or one given component, with an availability filter flag.
 */
using System.Collections.Generic;
using ReplayManagerAPI.Extension;
using ReplayManagerExplorer.UI;
using DevExpress.XtraTreeList.Nodes;

namespace ReplayManagerExplorer.Extensions.Common
{
	public interface IFilterRestorePoints
	{
		bool ContainsComponent(RMBackupSet bs, RMRestorePoint rp, IList<ComponentItem> components, bool filterOnAvailable);
		bool ContainsComponent(TreeListNode node, IList<ComponentItem> components, bool filterOnAvailable);
		bool IsComponentContained(RMBackupSet bs, RMRestorePoint rp, ComponentItem component);
	}
}
