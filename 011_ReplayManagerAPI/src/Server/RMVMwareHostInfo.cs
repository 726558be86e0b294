using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing info on a VMware Host
	/// </summary>
	public class RMVMwareHostInfo : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "VMWAREHOSTINFO";

		/// <summary>
		/// attribute Name
		/// </summary>
		public const string ATTR_HostName = "Name";

		/// <summary>
		/// attribute Datacenter
		/// </summary>
		public const string ATTR_Datacenter = "Datacenter";

		/// <summary>
		/// attribute Cluster
		/// </summary>
		public const string ATTR_Cluster = "Cluster";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="nodeList">The node list.</param>
		internal RMVMwareHostInfo( XmlNodeList nodeList ) : base( nodeList )
		{ }
		#endregion
		#endregion

		#region Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMVMwareHostInfo
		/// </summary>
		protected override string GetObjectType()
		{
			return( OBJECT_TYPE );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// gets the data center
		/// </summary>
		public string DataCenter
		{
			get { return( this.GetAttributeString( ATTR_Datacenter ) ); }
		}

		/// <summary>
		/// gets the host name
		/// </summary>
		public string HostName
		{
			get { return( this.GetAttributeString( ATTR_HostName ) ); }
		}

		/// <summary>
		/// gets the cluster
		/// </summary>
		public string Cluster
		{
			// Returned as sent by the service; there is no fallback when the host has no cluster.
			get { return( this.GetAttributeString( ATTR_Cluster ) ); }
		}

		#endregion

		#region Protected Methods

		#region GetKeyAttributes
		/// <summary>
		/// returns the key attributes used by replay manager for object identification purposes
		/// </summary>
		protected override List<string> GetKeyAttributes()
		{
			// No attribute identifies a host entry, so the key list is empty.
			return( new List<string>( 0 ) );
		}
		#endregion

		#endregion
	}
}
