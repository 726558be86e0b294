using System;
namespace ReplayManager.Data.Model
{
    /// <summary>
    /// Represents version information about the AppSuite DB schema
    /// </summary>
    [Serializable]
    public class DbSchemaVersion : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DbSchemaVersion"/> class.
        /// </summary>
        public DbSchemaVersion()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="DbSchemaVersion"/> class from another DbSchemaVersion.
        /// </summary>
        /// <param name="db">A DbSchemaVersion instance to copy from</param>
        public DbSchemaVersion(DbSchemaVersion db)
        {
            // Only the version number is copied; a null argument throws NullReferenceException.
            DbVersion = db.DbVersion;
        }
        /// <summary>
        /// Gets the DbSchemaVersion from the physical data store.
        /// </summary>
        /// <returns>The DbSchemaVersion stored.</returns>
        public static DbSchemaVersion GetDbSchemaVersion()
        {
            // Passes a null key, so the provider's mapper must treat this record as a single row
            // not looked up by ID.
            return DataAccessProviderFactory.GetDataProvider().GetById<DbSchemaVersion>(null);
        }
        /// <summary>
        /// The setter is protected, so only the provider or a subclass sets the stored version.
        /// </summary>
        public virtual int DbVersion { get; protected set; }
        #region ICloneable Members
        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // All state is one int, so the shallow copy is a full copy.
            return MemberwiseClone() as DbSchemaVersion;
        }
        #endregion
    }
}
