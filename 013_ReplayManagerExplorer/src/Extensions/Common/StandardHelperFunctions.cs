/*
 * Shared helpers that read fields from the RMComponentInfo held in a ComponentItem; the name,
 * server, info, path and column getters return null when the item holds anything else.
 */
using System;
using System.Collections.Generic;
using ReplayManagerExplorer.UI;
using ReplayManagerAPI.Extension;
using ReplayManagerAPI.Server;

namespace ReplayManagerExplorer.Extensions.Common
{
	public static class StandardHelperFunctions
	{
		/// <summary>
		/// Unlike GetComponentName, falls back to the item's ToString instead of returning null.
		/// </summary>
		public static string GetComponentItemName(ComponentItem item)
		{
			RMComponentInfo info = item.Item as RMComponentInfo;
			if (info != null)
				return info.Name;
			return item.ToString();
		}

		public static string GetComponentName(ComponentItem item)
		{
			RMComponentInfo info = item.Item as RMComponentInfo;
			if (info == null)
				return null;
			return info.Name;
		}

		public static string GetComponentServer(ComponentItem item)
		{
			RMComponentInfo info = item.Item as RMComponentInfo;
			if (info == null)
				return null;
			return info.Server;
		}

		public static string GetComponentInfo(ComponentItem item)
		{
			RMComponentInfo info = item.Item as RMComponentInfo;
			if (info == null)
				return null;
			return info.Info;
		}

		public static string GetComponentFullPath(ComponentItem item)
		{
			RMComponentInfo info = item.Item as RMComponentInfo;
			if (info == null)
				return null;

			// Example: server SRV1 and name DB give SRV1\DB.
			return String.Format("{0}\\{1}", info.Server, info.Name);
		}

		/// <summary>
		/// Returns the same Info text as GetComponentInfo.
		/// </summary>
		public static string GetComponentColumn2Text(ComponentItem item)
		{
			RMComponentInfo info = item.Item as RMComponentInfo;
			if (info == null)
				return null;
			return info.Info;
		}

		/// <summary>
		/// Unlike the other helpers, throws on a null component, a null Item or a wrong item type
		/// instead of returning null.
		/// </summary>
		public static IEnumerable<RMVolumeInfo> GetAssociatedStorageVolumes(ComponentItem component)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			if (component.Item == null)
				throw new ArgumentNullException("component.Item");

			RMComponentInfo info = component.Item as RMComponentInfo;
			if (info == null)
				throw new ArgumentException("Component item is not of the proper type");

			// The result is a new list, so changing it leaves info.VolumeInfo as it was.
			List<RMVolumeInfo> rv = new List<RMVolumeInfo>();
			rv.AddRange(info.VolumeInfo);

			return rv;
		}
	}
}
