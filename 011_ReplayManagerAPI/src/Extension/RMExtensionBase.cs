/*
 * Base for extension objects that adds the Extension and ApplicationID attributes and a helper
 * that reformats date strings.
 */
using System;
using System.Xml;

namespace ReplayManagerAPI.Extension
{
	public abstract class RMExtensionBase : ReplayManagerObject
	{
		public const string ATTR_Extension = "Extension";
		public const string ATTR_AppID = "ApplicationID";

		#region Constructor
		public RMExtensionBase(XmlNodeList nodes) : base(nodes) { }
		#endregion Constructor

		#region Properties
		public string Extension { get { return GetAttributeString(ATTR_Extension); } }
		public int ApplicationID { get { return GetAttributeInt(ATTR_AppID); } }
		#endregion Properties

		/// <summary>
		/// Parses with the current culture and reformats in its default format; text that does not
		/// parse passes through unchanged.
		/// </summary>
		protected string TryToLocalizeDateTimeString(string value)
		{
			DateTime date;
			if (DateTime.TryParse(value, out date))
				return date.ToString();

			return value;
		}
	}
}
