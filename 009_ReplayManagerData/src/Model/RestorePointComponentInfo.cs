using ReplayManager.Data.QueryModel;
using System;
using System.Collections.Generic;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Represents a Component that is selected to be part of a RestorePoint
    /// </summary>
    [Serializable]
    public class RestorePointComponentInfo : ComponentInfo
    {
        /// <summary>
        /// Gets the components from the specified RestorePoint
        /// </summary>
        /// <param name="restorePointId">The RestorePoint ID</param>
        /// <returns>The components from the specified RestorePoint</returns>
        public static IList<RestorePointComponentInfo> GetComponentsByRestorePointID(System.Guid restorePointId)
        {
            // Selects the component rows whose RestorePointId equals the given ID.
            Query q = new Query();
            q.Criteria.Add(new Criterion("RestorePointId", CriteriaOperator.Equal, restorePointId));
            return DataAccessProviderFactory.GetDataProvider().GetByCriteria<RestorePointComponentInfo>(q);
        }
        /// <summary>
        /// Deletes the specified RestorePointComponentInfo from the physical data store
        /// </summary>
        /// <param name="component">The RestorePointComponentInfo to delete</param>
        public static void Delete(RestorePointComponentInfo component)
        {
            // Forwards to the provider, which throws on a null component.
            DataAccessProviderFactory.GetDataProvider().Delete(component);
        }
        /// <summary>
        /// Saves the RestorePointComponentInfo to the physical data store
        /// </summary>
        public override void Save()
        {
            // Writes through the provider's update path.
            DataAccessProviderFactory.GetDataProvider().Save(this);
        }
        /// <summary>
        /// Gets or sets the RestorePoint ID.
        /// </summary>
        /// <value>
        /// The RestorePoint ID.
        /// </value>
        public Guid RestorePointID { get; set; }
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public override object Clone()
        {
            // MemberwiseClone already copies every field; the ID is rebuilt explicitly.
            RestorePointComponentInfo result = MemberwiseClone() as RestorePointComponentInfo;
            result.RestorePointID = new Guid(RestorePointID.ToByteArray());
            return result;
        }
    }
}
