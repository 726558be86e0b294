using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing info on an installed extension
	/// </summary>
	public class RMExtension : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "EXTENSION";

		/// <summary>
		/// attribute Name
		/// </summary>
		public const string ATTR_Name = "Name";

		/// <summary>
		/// attribute Desc
		/// </summary>
		public const string ATTR_Desc = "Desc";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="xmlNodes">The node list.</param>
		private RMExtension( XmlNodeList xmlNodes ) : base( xmlNodes )
		{ }
		#endregion
		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMExtension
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
			// Extensions have no key attribute, so entries are not identified by name.
			return( new List<string>( 0 ) );
		}
		#endregion

		#endregion

		#region Methods

		#region GetBulk
		/// <summary>
		/// gets all extensions of a host
		/// </summary>
		/// <param name="hostName">The host name.</param>
		public static List<RMExtension> GetBulk( string hostName )
		{
			// Returns null on error but an empty list when the host has no extensions, so callers
			// must check for both.
			CommandResult result = CommandResult.GetCommandResult( ReplayManagerService.GetService( hostName ), OBJECT_TYPE, "GETBULK", ( Dictionary<string, string> )null, ( List<string> )null );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( null );
			}

			List<RMExtension> extensions = new List<RMExtension>();
			// One RMExtension for each EXTENSION node list, in reply order.
			foreach( XmlNodeList nodes in result.GetChildNodes( OBJECT_TYPE ) )
			{
				extensions.Add( new RMExtension( nodes ) );
			}
			return( extensions );
		}
		#endregion

		#region ToString
		/// <summary>
		/// returns the extension name
		/// </summary>
		public override string ToString()
		{
			// Lets extensions be shown directly by name, for example in list controls.
			return( this.Name );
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
		/// gets the description
		/// </summary>
		public string Description
		{
			get { return( this.GetAttributeString( ATTR_Desc ) ); }
		}

		#endregion
	}
}
