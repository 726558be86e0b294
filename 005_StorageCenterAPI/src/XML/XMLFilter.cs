/*
 * Describes one attribute/value condition in a command filter, with an optional comparison kind
 * taken from RegExEnum. The numeric constructors convert the value to text with Convert.ToString.
 * XMLCmd.ToString reads Attribute, Value, Regex and RegexString to render the filter. The setters
 * are protected, so outside code cannot change a filter after it is built.
 */
using System.ComponentModel;

namespace StorageCenterAPI.XML
{
    public class XMLFilter
    {
        #region Properties
        public string Attribute { get; protected set; }
        public string Value { get; protected set; }
        public RegExEnum Regex { get; protected set; }

        /// <summary>
        /// Finds the enum member named by Regex.ToString() and returns the text of its
        /// DescriptionAttribute. With no description it falls back to the member name. A value with
        /// no named member makes ToString return a number, GetMember then finds nothing, and that
        /// number is returned as text.
        /// </summary>
        public string RegexString
        {
            get
            {
                try
                {
                    System.Reflection.MemberInfo[] memInfo = typeof (RegExEnum).GetMember(Regex.ToString());
                    if (memInfo != null && memInfo.Length > 0)
                    {
                        object[] attribs = memInfo[0].GetCustomAttributes(typeof (DescriptionAttribute), false);
                        if (attribs != null && attribs.Length > 0)
                        {
                            return ((DescriptionAttribute) attribs[0]).Description;
                        }
                    }
                }
                catch
                {
                }
                return Regex.ToString();
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Neither argument is checked, so null attribute or value text reaches XMLCmd.ToString as
        /// empty element content or an empty tag name.
        /// </summary>
        public XMLFilter(string attr, string attrValue, RegExEnum attrRegex)
        {
            Attribute = attr;
            Value = attrValue;
            Regex = attrRegex;
        }

        public XMLFilter(string attr, string attrValue)
            : this(attr, attrValue, RegExEnum.None)
        {
        }

        public XMLFilter(string attr, int attrValue) : this(attr, System.Convert.ToString(attrValue), RegExEnum.None)
        {}
        public XMLFilter(string attr, long attrValue) : this(attr, System.Convert.ToString(attrValue), RegExEnum.None)
        {}
        public XMLFilter(string attr, uint attrValue) : this(attr, System.Convert.ToString(attrValue), RegExEnum.None)
        {}
        public XMLFilter(string attr, ulong attrValue) : this(attr, System.Convert.ToString(attrValue), RegExEnum.None)
        {}

        public XMLFilter(string attr, int attrValue, RegExEnum attrRegex)
            : this(attr, System.Convert.ToString(attrValue), attrRegex)
        { }
        public XMLFilter(string attr, long attrValue, RegExEnum attrRegex)
            : this(attr, System.Convert.ToString(attrValue), attrRegex)
        { }
        public XMLFilter(string attr, uint attrValue, RegExEnum attrRegex)
            : this(attr, System.Convert.ToString(attrValue), attrRegex)
        { }
        public XMLFilter(string attr, ulong attrValue, RegExEnum attrRegex)
            : this(attr, System.Convert.ToString(attrValue), attrRegex)
        { }

        #endregion
    }
}
