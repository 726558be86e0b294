using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing info on a disk
	/// </summary>
	public class RMDiskInfo : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "DISKINFO";

		/// <summary>
		/// attribute SystemSN
		/// </summary>
		public const string ATTR_SystemSN = "SystemSN";

		/// <summary>
		/// attribute VolumeIndex
		/// </summary>
		public const string ATTR_VolumeIndex = "VolumeIndex";

		/// <summary>
		/// attribute ControllerSN
		/// </summary>
		public const string ATTR_ControllerSN = "ControllerSN";

		/// <summary>
		/// attribute ManagementIP
		/// </summary>
		public const string ATTR_ManagementIP = "ManagementIP";

		/// <summary>
		/// attribute SystemName
		/// </summary>
		public const string ATTR_SystemName = "SystemName";

		/// <summary>
		/// attribute DiskNumber
		/// </summary>
		public const string ATTR_DiskNumber = "DiskNumber";

		/// <summary>
		/// attribute DiskDevice
		/// </summary>
		public const string ATTR_DiskDevice = "DiskDevice";

		/// <summary>
		/// attribute Caption
		/// </summary>
		public const string ATTR_Caption = "Caption";

		/// <summary>
		/// attribute ProductID
		/// </summary>
		public const string ATTR_ProductID = "ProductID";

		/// <summary>
		/// attribute VendorID
		/// </summary>
		public const string ATTR_VendorID = "VendorID";

		/// <summary>
		/// attribute ProductVersion
		/// </summary>
		public const string ATTR_ProductVersion = "ProductVersion";

		/// <summary>
		/// attribute SerialNumber
		/// </summary>
		public const string ATTR_SerialNumber = "SerialNumber";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="nodeList">The node list.</param>
		internal RMDiskInfo( XmlNodeList nodeList ) : base( nodeList )
		{ }
		#endregion
		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMDiskInfo
		/// </summary>
		protected override string GetObjectType()
		{
			return( OBJECT_TYPE );
		}
		#endregion

		#region GetKeyAttributes
		/// <summary>
		/// returns the key attributes used by replay manager for object identification purposes
		/// </summary>
		protected override List<string> GetKeyAttributes()
		{
			// A disk is identified by its SerialNumber attribute alone, so two entries with the
			// same serial number count as the same disk.
			List<string> keys = new List<string>( 1 );
			keys.Add( ATTR_SerialNumber );
			return( keys );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// gets the system serial number
		/// </summary>
		public uint SystemSN
		{
			// Serial numbers, indexes and disk numbers are read as unsigned integers; the other
			// attributes stay as the strings the service sent.
			get { return( this.GetAttributeUInt( ATTR_SystemSN ) ); }
		}

		/// <summary>
		/// gets the volume index
		/// </summary>
		public uint VolumeIndex
		{
			get { return( this.GetAttributeUInt( ATTR_VolumeIndex ) ); }
		}

		/// <summary>
		/// gets the controller serial number
		/// </summary>
		public uint ControllerSN
		{
			get { return( this.GetAttributeUInt( ATTR_ControllerSN ) ); }
		}

		/// <summary>
		/// gets the management IP
		/// </summary>
		public string ManagementIP
		{
			get { return( this.GetAttributeString( ATTR_ManagementIP ) ); }
		}

		/// <summary>
		/// gets the system name
		/// </summary>
		public string SystemName
		{
			get { return( this.GetAttributeString( ATTR_SystemName ) ); }
		}

		/// <summary>
		/// gets the disk number
		/// </summary>
		public uint DiskNumber
		{
			get { return( this.GetAttributeUInt( ATTR_DiskNumber ) ); }
		}

		/// <summary>
		/// gets the disk device
		/// </summary>
		public string DiskDevice
		{
			// Kept as text, unlike DiskNumber, which is parsed as a number.
			get { return( this.GetAttributeString( ATTR_DiskDevice ) ); }
		}

		/// <summary>
		/// gets the caption
		/// </summary>
		public string Caption
		{
			get { return( this.GetAttributeString( ATTR_Caption ) ); }
		}

		/// <summary>
		/// gets the product id
		/// </summary>
		public string ProductID
		{
			get { return( this.GetAttributeString( ATTR_ProductID ) ); }
		}

		/// <summary>
		/// gets the vendor id
		/// </summary>
		public string VendorID
		{
			get { return( this.GetAttributeString( ATTR_VendorID ) ); }
		}

		/// <summary>
		/// gets the product version
		/// </summary>
		public string ProductVersion
		{
			get { return( this.GetAttributeString( ATTR_ProductVersion ) ); }
		}

		/// <summary>
		/// gets the serial number
		/// </summary>
		public string SerialNumber
		{
			// This is the key attribute returned by GetKeyAttributes.
			get { return( this.GetAttributeString( ATTR_SerialNumber ) ); }
		}

		#endregion
	}
}
