using System;
using System.Collections.Generic;
using System.Xml;

namespace ReplayManagerAPI.Server
{
	/// <summary>
	/// Object containing info on a folder path
	/// </summary>
	public class RMPathInfo : ReplayManagerObject
	{
		#region Fields

		/// <summary>
		/// The replay manager object type
		/// </summary>
		public const string OBJECT_TYPE = "PATHINFO";

		/// <summary>
		/// attribute Name
		/// </summary>
		public const string ATTR_Name = "Name";

		/// <summary>
		/// attribute FullPath
		/// </summary>
		public const string ATTR_FullPath = "FullPath";

		/// <summary>
		/// attribute Files
		/// </summary>
		public const string ATTR_Files = "Files";

		/// <summary>
		/// attribute Subdirectories
		/// </summary>
		public const string ATTR_Subdirectories = "Subdirectories";
		#endregion

		#region Construction / Destruction

		#region Default Construction
		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="nodeList">The node list.</param>
		internal RMPathInfo( XmlNodeList nodeList ) : base( nodeList )
		{ }
		#endregion
		#endregion

		#region Protected Methods

		#region GetObjectType
		/// <summary>
		/// gets the object type of the RMPathInfo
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
			// A path is identified by its full path, not by its Name, so equal names in different
			// folders stay distinct.
			List<string> keys = new List<string>( 1 );
			keys.Add( ATTR_FullPath );
			return( keys );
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
		/// gets the full path
		/// </summary>
		public string FullPath
		{
			get { return( this.GetAttributeString( ATTR_FullPath ) ); }
		}

		/// <summary>
		/// gets the files of the path
		/// </summary>
		public string[] Files
		{
			// The service sends the file names as one string separated by '|'; for example,
			// "a.txt|b.log" gives { "a.txt", "b.log" }. Empty entries are kept.
			get { return( this.GetAttributeString( ATTR_Files ).Split( '|' ) ); }
		}

		/// <summary>
		/// gets the subdirectories of the path
		/// </summary>
		public string[] SubDirectories
		{
			// Split the same way as Files; "x|y" gives { "x", "y" }.
			get { return( this.GetAttributeString( ATTR_Subdirectories ).Split( '|' ) ); }
		}

		#endregion
	}
}
