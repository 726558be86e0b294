using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing data store info on a VMware Host
	/// </summary>
	public class RMVMwareDataStoreInfo : ReplayManagerObject
	{
		#region Fields
		
		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "VMWAREDATASTOREINFO";

		/// <summary>
		/// attribute Name
		/// </summary>
		public const string ATTR_DatastoreName = "Name";

		/// <summary>
		/// attribute Datacenter
		/// </summary>
		public const string ATTR_Datacenter = "Datacenter";
		#endregion

		#region Construction / Destruction
		
		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="nodeList">The node list.</param>
		internal RMVMwareDataStoreInfo( XmlNodeList nodeList ) : base( nodeList )
		{ }
		#endregion
		#endregion

		#region Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMVMwareDataStoreInfo
		/// </summary>
		protected override string GetObjectType()
		{
			return( OBJECT_TYPE );
		}
		#endregion

		#endregion

		#region Properties

		#region DataCenter / DatastoreName
		/// <summary>
		/// gets the data center
		/// </summary>
		public string DataCenter
		{
			// Read from the same Datacenter attribute the appliance exposes as SerialNumber.
			get { return( this.GetAttributeString( ATTR_Datacenter ) ); }
		}

		/// <summary>
		/// gets the data store name
		/// </summary>
		public string DatastoreName
		{
			get { return( this.GetAttributeString( ATTR_DatastoreName ) ); }
		}
		#endregion

		#endregion

		#region Protected Methods

		#region GetKeyAttributes
		/// <summary>
		/// returns the key attributes used by replay manager for object identification purposes
		/// </summary>
		protected override List<string> GetKeyAttributes()
		{
			// No attribute identifies a datastore, so the key list is empty.
			return( new List<string>( 0 ) );
		}
		#endregion

		#endregion
	}
}
