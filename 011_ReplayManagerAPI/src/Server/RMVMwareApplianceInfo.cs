using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing info on a VMware appliance
	/// </summary>
	public class RMVMwareApplianceInfo : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "SERVICEHOST";

		/// <summary>
		/// attribute Datacenter
		/// </summary>
		public const string ATTR_Datacenter = "Datacenter";

		/// <summary>
		/// attribute Name
		/// </summary>
		public const string ATTR_Name = "Name";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="nodeList">The node list.</param>
		internal RMVMwareApplianceInfo( XmlNodeList nodeList ) : base( nodeList )
		{ }
		#endregion
		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMVMwareApplianceInfo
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
			// No attribute identifies an appliance, so the key list is empty.
			return( new List<string>( 0 ) );
		}
		#endregion

		#endregion

		#region Methods

		#region GetExistingDatastores
		/// <summary>
		/// gets the data stores known to the appliance
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static List<RMVMwareDataStoreInfo> GetExistingDatastores( string hostName )
		{
			// Starts empty so every early exit returns an empty list rather than null; callers
			// tell failure from "no datastores" only through errorMessage.
			List<RMVMwareDataStoreInfo> dataStores = new List<RMVMwareDataStoreInfo>();
			// Only hosts known to be of another type are refused; an Unknown host type is let
			// through and the query is attempted.
			if( ReplayManagerService.GetHostTypeLookup( hostName ) != ReplayManagerServiceHostType.VMware &&
				ReplayManagerService.GetHostTypeLookup( hostName ) != ReplayManagerServiceHostType.Unknown )
			{
				errorMessage = string.Format( "RMVMwareHostInfo is only valid on VMware Appliances.  Target computer {0} is not a VMware Appliance.", hostName );
				return( dataStores );
			}

			// The synchronous call is just Begin followed by End, so it blocks until the appliance
			// finishes the query.
			AsyncProcess process = GetExistingDatastoresBegin( hostName );
			return( GetExistingDatastoresEnd( hostName, process ) );
		}

		/// <summary>
		/// starts the asynchronous data store query
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static AsyncProcess GetExistingDatastoresBegin( string hostName )
		{
			// Asks the service to start the datastore query; the reply carries an ASYNC handle,
			// not the datastores themselves.
			CommandResult result = CommandResult.GetCommandResult( ReplayManagerService.GetService( hostName ), OBJECT_TYPE, "GETDATASTORES", ( Dictionary<string, string> )null, ( List<string> )null );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( null );
			}

			// Only the first ASYNC node list is used; any further ones are ignored.
			foreach( XmlNodeList nodes in result.GetChildNodes( "ASYNC" ) )
			{
				return( new AsyncProcess( nodes ) );
			}
			// A reply with no ASYNC node also gives null, and GetExistingDatastoresEnd treats null
			// as "nothing to wait for".
			return( null );
		}

		/// <summary>
		/// waits for the asynchronous data store query and returns its results
		/// </summary>
		/// <param name="hostName">The host name.</param>
		/// <param name="process">The asynchronous process.</param>
		public static List<RMVMwareDataStoreInfo> GetExistingDatastoresEnd( string hostName, AsyncProcess process )
		{
			List<RMVMwareDataStoreInfo> dataStores = new List<RMVMwareDataStoreInfo>();
			// A null process comes from a failed Begin call, whose error message is already set,
			// so an empty list is returned without touching the service.
			if( process == null )
			{
				return( dataStores );
			}

			// The wait must finish before GetResult, otherwise the result may not yet exist.
			AsyncProcess.WaitForCompletion( hostName, process );
			string asyncResult = AsyncProcess.GetResult( hostName, process.AsyncID );
			// An empty or missing async result counts as failure and yields an empty list.
			if( string.IsNullOrEmpty( asyncResult ) )
			{
				errorMessage = ErrorMessage;
				return( dataStores );
			}

			CommandResult result = CommandResult.GetAsyncResult( asyncResult );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( dataStores );
			}

			// Each DATASTORE node list becomes one entry, in the order the service returned them.
			foreach( XmlNodeList nodes in result.GetChildNodes( "DATASTORE" ) )
			{
				dataStores.Add( new RMVMwareDataStoreInfo( nodes ) );
			}
			return( dataStores );
		}
		#endregion

		#region GetExistingHosts
		/// <summary>
		/// gets the compute hosts known to the appliance
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static List<RMVMwareHostInfo> GetExistingHosts( string hostName )
		{
			// Starts empty so every early exit returns an empty list rather than null.
			List<RMVMwareHostInfo> hosts = new List<RMVMwareHostInfo>();
			// Same host type rule as GetExistingDatastores: Unknown hosts are still queried.
			if( ReplayManagerService.GetHostTypeLookup( hostName ) != ReplayManagerServiceHostType.VMware &&
				ReplayManagerService.GetHostTypeLookup( hostName ) != ReplayManagerServiceHostType.Unknown )
			{
				errorMessage = string.Format( "RMVMwareHostInfo is only valid on VMware Appliances.  Target computer {0} is not a VMware Appliance.", hostName );
				return( hosts );
			}

			AsyncProcess process = GetExistingHostsBegin( hostName );
			return( GetExistingHostsEnd( hostName, process ) );
		}

		/// <summary>
		/// starts the asynchronous compute host query
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static AsyncProcess GetExistingHostsBegin( string hostName )
		{
			// Starts the compute host query; the reply holds only the ASYNC handle.
			CommandResult result = CommandResult.GetCommandResult( ReplayManagerService.GetService( hostName ), OBJECT_TYPE, "GETCOMPUTEINFO", ( Dictionary<string, string> )null, ( List<string> )null );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( null );
			}

			// Only the first ASYNC node list is used.
			foreach( XmlNodeList nodes in result.GetChildNodes( "ASYNC" ) )
			{
				return( new AsyncProcess( nodes ) );
			}
			return( null );
		}

		/// <summary>
		/// waits for the asynchronous compute host query and returns its results
		/// </summary>
		/// <param name="hostName">The host name.</param>
		/// <param name="process">The asynchronous process.</param>
		public static List<RMVMwareHostInfo> GetExistingHostsEnd( string hostName, AsyncProcess process )
		{
			List<RMVMwareHostInfo> hosts = new List<RMVMwareHostInfo>();
			// A null process from a failed or empty Begin call gives an empty list.
			if( process == null )
			{
				return( hosts );
			}

			// Blocks until the appliance reports completion, then fetches the stored result.
			AsyncProcess.WaitForCompletion( hostName, process );
			string asyncResult = AsyncProcess.GetResult( hostName, process.AsyncID );
			if( string.IsNullOrEmpty( asyncResult ) )
			{
				errorMessage = ErrorMessage;
				return( hosts );
			}

			CommandResult result = CommandResult.GetAsyncResult( asyncResult );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( hosts );
			}

			// Each COMPUTE node list becomes one RMVMwareHostInfo.
			foreach( XmlNodeList nodes in result.GetChildNodes( "COMPUTE" ) )
			{
				hosts.Add( new RMVMwareHostInfo( nodes ) );
			}
			return( hosts );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// gets the name
		/// </summary>
		public string Name
		{
			get { return( this.GetAttributeString( ATTR_Name ) ); }
		}

		/// <summary>
		/// gets the serial number, read from the data center attribute
		/// </summary>
		public string SerialNumber
		{
			get { return( this.GetAttributeString( ATTR_Datacenter ) ); }
		}

		#endregion
	}
}
