using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing the e-mail notification settings
	/// </summary>
	public class RMEmailSettings : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "EMAILSETTINGS";

		/// <summary>
		/// attribute SmtpServer
		/// </summary>
		public const string ATTR_SmtpServer = "SmtpServer";

		/// <summary>
		/// attribute FromAddress
		/// </summary>
		public const string ATTR_FromAddress = "FromAddress";

		/// <summary>
		/// attribute ToAddress
		/// </summary>
		public const string ATTR_ToAddress = "ToAddress";

		/// <summary>
		/// attribute Subject
		/// </summary>
		public const string ATTR_Subject = "Subject";

		/// <summary>
		/// attribute SuccessEnabled
		/// </summary>
		public const string ATTR_SuccessEnabled = "SuccessEnabled";

		/// <summary>
		/// attribute FailureEnabled
		/// </summary>
		public const string ATTR_FailureEnabled = "FailureEnabled";

		/// <summary>
		/// attribute ExchVerificationFailureEnabled
		/// </summary>
		public const string ATTR_ExchVerificationFailureEnabled = "ExchVerificationFailureEnabled";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="xmlNodes">The node list.</param>
		private RMEmailSettings( XmlNodeList xmlNodes ) : base( xmlNodes )
		{ }
		#endregion
		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMEmailSettings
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
			// The e-mail settings are a single object per host, so no key attribute is needed.
			return( new List<string>( 0 ) );
		}
		#endregion

		#endregion

		#region Methods

		#region Get
		/// <summary>
		/// gets the e-mail settings of a host
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static RMEmailSettings Get( string hostName )
		{
			// Read-only query; changes made through the setters are not sent back by this method.
			CommandResult result = CommandResult.GetCommandResult( ReplayManagerService.GetService( hostName ), OBJECT_TYPE, "GET", ( Dictionary<string, string> )null, ( List<string> )null );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( null );
			}

			// Only the first EMAILSETTINGS node list is used; further ones are ignored.
			foreach( XmlNodeList nodes in result.GetChildNodes( OBJECT_TYPE ) )
			{
				return( new RMEmailSettings( nodes ) );
			}

			// Reached when the call succeeded but the reply held no settings; null is returned as
			// for an error.
			errorMessage = "Requested object type not found in command results.";
			return( null );
		}
		#endregion

		#region TestEmail
		/// <summary>
		/// sends a test e-mail from a host
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static bool TestEmail( string hostName )
		{
			// Sent as a command without parameters; success means only that the service reported
			// no error.
			CommandResult result = CommandResult.ExecuteCommandMethod( ReplayManagerService.GetService( hostName ), OBJECT_TYPE, "TEST", ( Dictionary<string, string> )null );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( false );
			}
			return( true );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// gets or sets the SMTP server
		/// </summary>
		public string SMTPServer
		{
			get { return( this.GetAttributeString( ATTR_SmtpServer ) ); }
			// Changes only this local object; nothing is sent to the host here.
			set { this.SetAttributeString( ATTR_SmtpServer, value ); }
		}

		/// <summary>
		/// gets or sets the recipient address
		/// </summary>
		public string ToAddress
		{
			get { return( this.GetAttributeString( ATTR_ToAddress ) ); }
			set { this.SetAttributeString( ATTR_ToAddress, value ); }
		}

		/// <summary>
		/// gets or sets the sender address
		/// </summary>
		public string FromAddress
		{
			get { return( this.GetAttributeString( ATTR_FromAddress ) ); }
			set { this.SetAttributeString( ATTR_FromAddress, value ); }
		}

		/// <summary>
		/// gets or sets the custom subject
		/// </summary>
		public string CustomSubject
		{
			get { return( this.GetAttributeString( ATTR_Subject ) ); }
			set { this.SetAttributeString( ATTR_Subject, value ); }
		}

		/// <summary>
		/// gets or sets whether success notifications are sent
		/// </summary>
		public bool SuccessEnabled
		{
			// Stored as 1 for true and 0 for false; when the attribute holds neither value, false
			// is returned.
			get { return( this.GetAttributeBool( ATTR_SuccessEnabled, 1, 0, false ) ); }
			set { this.SetAttributeBool( ATTR_SuccessEnabled, value, 1, 0 ); }
		}

		/// <summary>
		/// gets or sets whether Exchange verification failure notifications are sent
		/// </summary>
		public bool ExchVerificationFailureEnabled
		{
			// Uses the same 1/0 encoding, with false as the default.
			get { return( this.GetAttributeBool( ATTR_ExchVerificationFailureEnabled, 1, 0, false ) ); }
			set { this.SetAttributeBool( ATTR_ExchVerificationFailureEnabled, value, 1, 0 ); }
		}

		/// <summary>
		/// gets or sets whether failure notifications are sent
		/// </summary>
		public bool FailureEnabled
		{
			// Uses the same 1/0 encoding, with false as the default.
			get { return( this.GetAttributeBool( ATTR_FailureEnabled, 1, 0, false ) ); }
			set { this.SetAttributeBool( ATTR_FailureEnabled, value, 1, 0 ); }
		}

		#endregion
	}
}
