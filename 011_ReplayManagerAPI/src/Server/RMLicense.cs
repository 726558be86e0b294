using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing the license state of a host
	/// </summary>
	public class RMLicense : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "LICENSE";

		/// <summary>
		/// attribute Licensed
		/// </summary>
		public const string ATTR_Licensed = "Licensed";

		/// <summary>
		/// attribute DaysRemaining
		/// </summary>
		public const string ATTR_DaysRemaining = "DaysRemaining";

		/// <summary>
		/// attribute ProductKey
		/// </summary>
		public const string ATTR_ProductKey = "ProductKey";

		/// <summary>
		/// attribute key
		/// </summary>
		public const string ATTR_Key = "key";

		/// <summary>
		/// attribute confirmation
		/// </summary>
		public const string ATTR_Confirmation = "confirmation";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="xmlNodes">The node list.</param>
		private RMLicense( XmlNodeList xmlNodes ) : base( xmlNodes )
		{ }
		#endregion
		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMLicense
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
			return( new List<string>( 0 ) );
		}
		#endregion

		#endregion

		#region Methods

		#region Get
		/// <summary>
		/// gets the license of a host
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static RMLicense Get( string hostName )
		{
			// Null is returned both on a command error and when the reply has no LICENSE node;
			// errorMessage tells the two apart.
			CommandResult result = CommandResult.GetCommandResult( ReplayManagerService.GetService( hostName ), OBJECT_TYPE, "GET", ( Dictionary<string, string> )null, ( List<string> )null );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( null );
			}

			// Only the first LICENSE node list is used.
			foreach( XmlNodeList nodes in result.GetChildNodes( OBJECT_TYPE ) )
			{
				return( new RMLicense( nodes ) );
			}

			errorMessage = "Requested object type not found in command results.";
			return( null );
		}
		#endregion

		#region ActivateLicense
		/// <summary>
		/// activates a product license on a host
		/// </summary>
		/// <param name="hostName">The host name.</param>
		/// <param name="productLicense">The product license.</param>
		/// <param name="confirmationCode">The confirmation code.</param>
		public static LicenseActivationResult ActivateLicense( string hostName, string productLicense, string confirmationCode )
		{
			ReplayManagerService service = ReplayManagerService.GetService( hostName );
			// The keys "key" and "confirmation" are the parameter names the ACTIVATE command
			// reads; both are always sent, even when null.
			Dictionary<string, string> parameters = new Dictionary<string, string>( 2 );
			parameters.Add( ATTR_Key, productLicense );
			parameters.Add( ATTR_Confirmation, confirmationCode );

			// A null result means the command failed. A returned LicenseActivationResult can still
			// report Activated as false, with the reason in Message.
			CommandResult result = CommandResult.ExecuteCommandMethod( service, OBJECT_TYPE, "ACTIVATE", parameters );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( null );
			}

			// The reply is read as ACTIVATIONRESULT, not LICENSE, so a fresh RMLicense.Get is
			// needed to see the new licence state.
			foreach( XmlNodeList nodes in result.GetChildNodes( "ACTIVATIONRESULT" ) )
			{
				return( new LicenseActivationResult( nodes ) );
			}

			errorMessage = "Requested object type not found in command results.";
			return( null );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// gets whether the host is licensed
		/// </summary>
		public bool IsLicensed
		{
			// Encoded as 1 or 0; when the attribute holds neither value, the host is reported as
			// unlicensed.
			get { return( this.GetAttributeBool( ATTR_Licensed, 1, 0, false ) ); }
		}

		/// <summary>
		/// gets the days remaining
		/// </summary>
		public int DaysRemaining
		{
			// Read as a signed integer, so the service can send zero or negative values here.
			get { return( this.GetAttributeInt( ATTR_DaysRemaining ) ); }
		}

		/// <summary>
		/// gets the product key
		/// </summary>
		public string ProductKey
		{
			get { return( this.GetAttributeString( ATTR_ProductKey ) ); }
		}

		#endregion
	}

	/// <summary>
	/// Object containing the result of a license activation
	/// </summary>
	public class LicenseActivationResult : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "ACTIVATIONRESULT";

		/// <summary>
		/// attribute Activated
		/// </summary>
		public const string ATTR_Activated = "Activated";

		/// <summary>
		/// attribute Message
		/// </summary>
		public const string ATTR_Message = "Message";

		/// <summary>
		/// attribute HostID
		/// </summary>
		public const string ATTR_HostID = "HostID";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="xmlNodes">The node list.</param>
		internal LicenseActivationResult( XmlNodeList xmlNodes ) : base( xmlNodes )
		{ }
		#endregion
		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the LicenseActivationResult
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
			// An activation result has no key attribute.
			return( new List<string>( 0 ) );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// gets whether the license was activated
		/// </summary>
		public bool Activated
		{
			// Encoded as 1 or 0, with false as the default.
			get { return( this.GetAttributeBool( ATTR_Activated, 1, 0, false ) ); }
		}

		/// <summary>
		/// gets the activation message
		/// </summary>
		public string Message
		{
			get { return( this.GetAttributeString( ATTR_Message ) ); }
		}

		/// <summary>
		/// gets the host id
		/// </summary>
		public string HostID
		{
			get { return( this.GetAttributeString( ATTR_HostID ) ); }
		}

		#endregion
	}
}
