using ReplayManager.Data.QueryModel;
using System;
namespace ReplayManager.Data.Model {
    /// <summary>
    /// Represents a Component supported by Replay Manager
    /// </summary>
    [Serializable]
    public abstract class ComponentInfo : ICloneable {
        #region Body
        /// <summary>
        /// Saves the ComponentInfo to the physical data store
        /// </summary>
        public virtual void Save() {
        }

        /// <summary>
        /// Gets or sets the common name used to identify the resource.
        /// </summary>
        /// <value>
        /// The common name used to identify the resource.
        /// </value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the display name of the resource.
        /// </summary>
        /// <value>The display name of the resource.</value>
        public string DisplayName { get; set; }
        /// <summary>
        /// Gets or sets the caption of the resource.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get; set; }
        /// <summary>
        /// Gets or sets the logical path of the resource.
        /// </summary>
        /// <value>
        /// The logical path of the resource.
        /// </value>
        public string LogicalPath { get; set; }
        /// <summary>
        /// Gets or sets the server instance that holds the component.
        /// </summary>
        /// <value>The server instance that holds to component.</value>
        public string ServerInstance { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this component has been persisted.
        /// </summary>
        /// <value><c>true</c> if this component is persisted; otherwise, <c>false</c>.</value>
        public bool Persisted { get; set; }
        #endregion Body
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentInfo"/> class.
        /// </summary>
        protected ComponentInfo() { }
        #endregion
        #region ICloneable Members
        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public abstract object Clone();
        #endregion
    }
}
