using ReplayManager.Data.QueryModel;
using System;
using System.Collections.Generic;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Represents a Component that is selected to be part of a BackupSet
    /// </summary>
    [Serializable]
    public class BackupSetComponentInfo : ComponentInfo
    {
        /// <summary>
        /// Gets the components selected to be part of the specified BackupSet
        /// </summary>
        /// <param name="backupSetId">The BackupSet ID</param>
        /// <returns>The components selected to be part of the specified BackupSet</returns>
        public static IList<BackupSetComponentInfo> GetComponentsByBackupSetID(System.Guid backupSetId)
        {
            // Selects the component rows whose BackupSetId equals the given ID.
            Query q = new Query();
            q.Criteria.Add(new Criterion("BackupSetId", CriteriaOperator.Equal, backupSetId));
            return DataAccessProviderFactory.GetDataProvider().GetByCriteria<BackupSetComponentInfo>(q);
        }
        /// <summary>
        /// Deletes the specified BackupSetComponentInfo from the physical data store
        /// </summary>
        /// <param name="component">The BackupSetComponentInfo to delete</param>
        public static void Delete(BackupSetComponentInfo component)
        {
            // Forwards to the provider, which throws on a null component.
            DataAccessProviderFactory.GetDataProvider().Delete(component);
        }
        /// <summary>
        /// Saves the BackupSetComponentInfo to the physical data store
        /// </summary>
        public override void Save()
        {
            // Writes through the provider's update path.
            DataAccessProviderFactory.GetDataProvider().Save(this);
        }
        /// <summary>
        /// Gets or sets the BackupSet ID.
        /// </summary>
        /// <value>
        /// The BackupSet ID.
        /// </value>
        public Guid BackupSetID { get; set; }
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public override object Clone()
        {
            // MemberwiseClone already copies the strings and flags; the ID is rebuilt explicitly.
            BackupSetComponentInfo result = MemberwiseClone() as BackupSetComponentInfo;
            // Guid is a value type, so this produces the same value the memberwise copy already
            // held.
            result.BackupSetID = new Guid(BackupSetID.ToByteArray());
            return result;
        }
    }
}
