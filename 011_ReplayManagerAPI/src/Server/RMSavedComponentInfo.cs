using System;
using System.Collections.Generic;
using System.Xml;
using ReplayManagerAPI.Extension;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing info on a component saved in a backup set
	/// </summary>
	public class RMSavedComponentInfo : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "SAVEDCOMPONENTINFO";

		/// <summary>
		/// attribute BackupSetID
		/// </summary>
		public const string ATTR_BackupSetID = "BackupSetID";

		/// <summary>
		/// attribute Name
		/// </summary>
		public const string ATTR_Name = "Name";

		/// <summary>
		/// attribute DisplayName
		/// </summary>
		public const string ATTR_DisplayName = "DisplayName";

		/// <summary>
		/// attribute Caption
		/// </summary>
		public const string ATTR_Caption = "Caption";

		/// <summary>
		/// attribute LogicalPath
		/// </summary>
		public const string ATTR_LogicalPath = "LogicalPath";

		/// <summary>
		/// attribute ServerInstance
		/// </summary>
		public const string ATTR_ServerInstance = "ServerInstance";
		#endregion

		#region Construction / Destruction

		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="xmlNodes">The node list.</param>
		internal RMSavedComponentInfo( XmlNodeList xmlNodes ) : base( xmlNodes )
		{ }

		/// <summary>
		/// constructor setting the backup set id
		/// </summary>
		/// <param name="xmlNodes">The node list.</param>
		/// <param name="id">The backup set id.</param>
		internal RMSavedComponentInfo( XmlNodeList xmlNodes, Guid id ) : this( xmlNodes )
		{
			// Overrides whatever BackupSetID the node list carried, so the object always belongs
			// to the given backup set.
			this.BackupSetID = id;
		}

		/// <summary>
		/// constructor for a volume of a backup set
		/// </summary>
		/// <param name="backupSet">The backup set.</param>
		/// <param name="volume">The volume.</param>
		public RMSavedComponentInfo( RMBackupSet backupSet, RMVolumeInfo volume ) : base( null )
		{
			// Built from scratch without XML; the volume mount point serves as both name and
			// display name.
			this.BackupSetID = backupSet.BackupSetID;
			this.DisplayName = volume.MountPoint;
			this.Name = volume.MountPoint;
		}

		/// <summary>
		/// constructor for a named component of a backup set
		/// </summary>
		/// <param name="backupSet">The backup set.</param>
		/// <param name="displayName">The display name.</param>
		internal RMSavedComponentInfo( RMBackupSet backupSet, string displayName ) : base( null )
		{
			// Named components get an empty logical path so the attribute is present rather than
			// missing.
			this.BackupSetID = backupSet.BackupSetID;
			this.DisplayName = displayName;
			this.Name = displayName;
			this.LogicalPath = string.Empty;
		}

		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMSavedComponentInfo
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
			// Components are keyed by backup set only, so all components of one set share the same
			// key.
			List<string> keys = new List<string>( 1 );
			keys.Add( ATTR_BackupSetID );
			return( keys );
		}
		#endregion

		#endregion

		#region Methods

		#region Get
		/// <summary>
		/// gets the saved components of a backup set
		/// </summary>
		/// <param name="hostName">The host name.</param>
		/// <param name="backupSetId">The backup set id.</param>
		public static IList<RMSavedComponentInfo> Get( string hostName, Guid backupSetId )
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>( 1 );
			// The backup set id is sent as its standard Guid string form.
			parameters.Add( ATTR_BackupSetID, backupSetId.ToString() );

			// Returns null on error; a set with no saved components gives an empty list.
			CommandResult result = CommandResult.ExecuteCommandMethod( ReplayManagerService.GetService( hostName ), OBJECT_TYPE, "GET", parameters );
			if( result.IsErrored )
			{
				errorMessage = result.ErrorMessage;
				return( null );
			}

			List<XmlNodeList> nodeLists = result.GetChildNodes( OBJECT_TYPE );
			List<RMSavedComponentInfo> components = new List<RMSavedComponentInfo>();
			foreach( XmlNodeList nodes in nodeLists )
			{
				components.Add( new RMSavedComponentInfo( nodes ) );
			}
			// Returned read-only, so callers cannot add or remove components.
			return( components.AsReadOnly() );
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// gets the backup set id
		/// </summary>
		public Guid BackupSetID
		{
			// Parsed on every read; new Guid throws a FormatException when the stored text is not
			// a valid Guid.
			get { return( new Guid( this.GetAttributeString( ATTR_BackupSetID ) ) ); }
			// The private setter is used only by the constructors, so callers cannot move a
			// component to another set.
			private set { this.SetAttributeString( ATTR_BackupSetID, value.ToString() ); }
		}

		/// <summary>
		/// gets the name
		/// </summary>
		public string Name
		{
			get { return( this.GetAttributeString( ATTR_Name ) ); }
			private set { this.SetAttributeString( ATTR_Name, value ); }
		}

		/// <summary>
		/// gets the display name
		/// </summary>
		public string DisplayName
		{
			get { return( this.GetAttributeString( ATTR_DisplayName ) ); }
			private set { this.SetAttributeString( ATTR_DisplayName, value ); }
		}

		/// <summary>
		/// gets the caption
		/// </summary>
		public string Caption
		{
			get { return( this.GetAttributeString( ATTR_Caption ) ); }
		}

		/// <summary>
		/// gets the logical path
		/// </summary>
		public string LogicalPath
		{
			get { return( this.GetAttributeString( ATTR_LogicalPath ) ); }
			private set { this.SetAttributeString( ATTR_LogicalPath, value ); }
		}

		/// <summary>
		/// gets the server instance
		/// </summary>
		public string ServerInstance
		{
			get { return( this.GetAttributeString( ATTR_ServerInstance ) ); }
		}

		#endregion
	}
}
