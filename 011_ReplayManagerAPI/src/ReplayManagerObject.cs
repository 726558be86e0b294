using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace ReplayManagerAPI
{
    /// <summary>
    /// Base of every Replay Manager API object: holds the attributes of one result element of a
    /// command reply, tracks which of them were changed and sends those changes back to the service.
    /// </summary>
    public abstract class ReplayManagerObject : ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised with the attribute name when a set changes an attribute's value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// One attribute value and whether it was changed since it was read.
        /// </summary>
        protected class AttributeValue
        {
            public AttributeValue(string value) : this(value, false) { }

            public AttributeValue(string value, bool hasChanged)
            {
                Value = value;
                HasChanged = hasChanged;
            }

            public string Value { get; set; }

            public bool HasChanged { get; set; }
        }

        /// <summary>
        /// Text of the last failed call; shared by every object in the process.
        /// </summary>
        protected internal static string errorMessage = string.Empty;

        /// <summary>
        /// Text of the last failed call.
        /// </summary>
        public static string ErrorMessage
        {
            get { return errorMessage; }
        }

        /// <summary>
        /// Clears the text of the last failed call.
        /// </summary>
        public static void ClearErrorMessage()
        {
            errorMessage = string.Empty;
        }

        /// <summary>
        /// Attribute name to value, one entry per child element of the result element.
        /// </summary>
        protected Dictionary<string, AttributeValue> attributes = new Dictionary<string, AttributeValue>();

        /// <summary>
        /// Reads the child elements of one result element as name/value pairs; a null list gives an
        /// object without attributes.
        /// </summary>
        protected ReplayManagerObject(XmlNodeList nodes)
        {
            if (nodes == null)
            {
                return;
            }

            foreach (XmlNode node in nodes)
            {
                // A bare text node is stored under its parent element's name; a repeated name keeps
                // the last value.
                if (node.NodeType == XmlNodeType.Text)
                {
                    attributes[node.ParentNode.Name] = new AttributeValue(node.InnerText);
                }
                else if (node.NodeType == XmlNodeType.Element)
                {
                    attributes[node.Name] = new AttributeValue(node.InnerText);
                }
            }
        }

        protected abstract string GetObjectType();

        protected abstract List<string> GetKeyAttributes();

        /// <summary>
        /// Raw attribute text; a missing attribute reads as an empty string.
        /// </summary>
        public string this[string name]
        {
            get { return GetAttributeString(name); }
        }

        /// <summary>
        /// True when any attribute was changed since it was read or last sent.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                foreach (AttributeValue value in attributes.Values)
                {
                    if (value.HasChanged)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #region Attribute getters and setters
        protected string GetAttributeString(string name)
        {
            AttributeValue value;
            if (attributes != null && attributes.TryGetValue(name, out value) && value.Value != null)
            {
                return value.Value;
            }
            return string.Empty;
        }

        protected int GetAttributeInt(string name)
        {
            int result;
            return int.TryParse(GetAttributeString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        protected uint GetAttributeUInt(string name)
        {
            uint result;
            return uint.TryParse(GetAttributeString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        protected long GetAttributeLong(string name)
        {
            long result;
            return long.TryParse(GetAttributeString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        protected ulong GetAttributeULong(string name)
        {
            ulong result;
            return ulong.TryParse(GetAttributeString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// True for trueValue, false for falseValue, defaultValue for anything else or a missing
        /// attribute.
        /// </summary>
        protected bool GetAttributeBool(string name, int trueValue, int falseValue, bool defaultValue)
        {
            int result;
            if (!int.TryParse(GetAttributeString(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return defaultValue;
            }
            if (result == trueValue)
            {
                return true;
            }
            if (result == falseValue)
            {
                return false;
            }
            return defaultValue;
        }

        /// <summary>
        /// Sets an attribute; markDirty decides whether the change is sent by the next modify.
        /// Returns true when the value differs from the one held.
        /// </summary>
        protected bool SetAttributeDirect(string name, string value, bool markDirty)
        {
            if (name == null)
            {
                return false;
            }
            if (attributes == null)
            {
                attributes = new Dictionary<string, AttributeValue>();
            }

            AttributeValue current;
            if (attributes.TryGetValue(name, out current))
            {
                if (string.Equals(current.Value, value, StringComparison.Ordinal))
                {
                    return false;
                }
                current.Value = value;
                current.HasChanged |= markDirty;
            }
            else
            {
                attributes.Add(name, new AttributeValue(value, markDirty));
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            return true;
        }

        protected bool SetAttributeString(string name, string value)
        {
            return SetAttributeDirect(name, value, true);
        }

        protected bool SetAttributeInt(string name, int value)
        {
            return SetAttributeDirect(name, value.ToString(CultureInfo.InvariantCulture), true);
        }

        protected bool SetAttributeUInt(string name, uint value)
        {
            return SetAttributeDirect(name, value.ToString(CultureInfo.InvariantCulture), true);
        }

        protected bool SetAttributeBool(string name, bool value, int trueValue, int falseValue)
        {
            return SetAttributeDirect(name, (value ? trueValue : falseValue).ToString(CultureInfo.InvariantCulture), true);
        }
        #endregion

        /// <summary>
        /// Adds the key attributes of this object to a request.
        /// </summary>
        protected void FormatKeyAttributes(Dictionary<string, string> collection)
        {
            foreach (string key in GetKeyAttributes())
            {
                collection[key] = GetAttributeString(key);
            }
        }

        #region Modify and delete
        /// <summary>
        /// Sends the changed attributes to the service and waits for the change to be made.
        /// </summary>
        public bool ModifyObject(string hostName)
        {
            return ModifyObject(hostName, null, true);
        }

        /// <summary>
        /// Sends the changed attributes to the service for the given extension and waits for the
        /// change to be made.
        /// </summary>
        public bool ModifyObject(string hostName, string extension)
        {
            return ModifyObject(hostName, extension, true);
        }

        /// <summary>
        /// Sends the changed attributes to the service; with waitForCompletion an asynchronous
        /// change is waited for and its result checked. Nothing changed counts as success.
        /// </summary>
        public bool ModifyObject(string hostName, string extension, bool waitForCompletion)
        {
            if (!IsDirty)
            {
                return true;
            }

            AsyncProcess asyncProcess;
            CommandResult result = ExecuteModifyObject(hostName, extension, waitForCompletion, out asyncProcess);
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends SET with the key attributes and the changed attributes. Without waitForCompletion
        /// the service is asked to answer with an asynchronous job (AsyncResponse), which
        /// asyncProcess then holds; with waitForCompletion a job the service answers with is waited
        /// for and its result is returned instead (asyncProcess is then null).
        /// </summary>
        protected CommandResult ExecuteModifyObject(string hostName, string extension, bool waitForCompletion, out AsyncProcess asyncProcess)
        {
            asyncProcess = null;

            Dictionary<string, string> arguments = new Dictionary<string, string>();
            FormatKeyAttributes(arguments);
            List<AttributeValue> sent = new List<AttributeValue>();
            foreach (KeyValuePair<string, AttributeValue> kvp in attributes)
            {
                if (kvp.Value.HasChanged)
                {
                    arguments[kvp.Key] = kvp.Value.Value;
                    sent.Add(kvp.Value);
                }
            }

            if (!waitForCompletion)
            {
                arguments["AsyncResponse"] = "1";
            }

            CommandResult result = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(hostName), extension, GetObjectType(), "SET", arguments);
            if (result.IsErrored)
            {
                return result;
            }

            // The change was accepted, so the sent values are no longer pending.
            foreach (AttributeValue value in sent)
            {
                value.HasChanged = false;
            }

            foreach (XmlNodeList asyncNodes in result.GetChildNodes(AsyncProcess.OBJECT_TYPE))
            {
                asyncProcess = new AsyncProcess(asyncNodes);
                break;
            }

            if (asyncProcess != null && waitForCompletion)
            {
                AsyncProcess.WaitForCompletion(hostName, asyncProcess);
                string xmlResult = AsyncProcess.GetResult(hostName, asyncProcess.AsyncID);
                asyncProcess = null;
                if (string.IsNullOrEmpty(xmlResult))
                {
                    // GetResult left the reason in errorMessage.
                    return CommandResult.GetAsyncResult(string.Format("<rmCommandResult><errorMessage>{0}</errorMessage></rmCommandResult>",
                        System.Security.SecurityElement.Escape(ErrorMessage)));
                }
                return CommandResult.GetAsyncResult(xmlResult);
            }
            return result;
        }

        /// <summary>
        /// Sends DELETE with the key attributes. Returns the asynchronous job doing the delete, or
        /// null: then errorMessage holds the failure, or "No Error" when the service deleted the
        /// object at once.
        /// </summary>
        protected AsyncProcess DeleteObject(string hostName, string extension)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            FormatKeyAttributes(keys);

            CommandResult result = CommandResult.ExecuteCommandMethod(ReplayManagerService.GetService(hostName), extension, GetObjectType(), "DELETE", keys);
            if (result.IsErrored)
            {
                errorMessage = result.ErrorMessage;
                return null;
            }

            foreach (XmlNodeList asyncNodes in result.GetChildNodes(AsyncProcess.OBJECT_TYPE))
            {
                return new AsyncProcess(asyncNodes);
            }

            errorMessage = "No Error";
            return null;
        }
        #endregion

        /// <summary>
        /// A copy with its own attribute values (and change flags).
        /// </summary>
        public virtual object Clone()
        {
            ReplayManagerObject copy = (ReplayManagerObject)MemberwiseClone();
            copy.attributes = new Dictionary<string, AttributeValue>();
            copy.PropertyChanged = null;
            if (attributes != null)
            {
                foreach (KeyValuePair<string, AttributeValue> kvp in attributes)
                {
                    copy.attributes.Add(kvp.Key, new AttributeValue(kvp.Value.Value, kvp.Value.HasChanged));
                }
            }
            return copy;
        }
    }

    /// <summary>
    /// Orders API objects by one attribute, read as the given type.
    /// </summary>
    public class ReplayManagerObjectSorter : IComparer<ReplayManagerObject>
    {
        private readonly string attribute;
        private readonly Type sortAsType;

        public ReplayManagerObjectSorter(string attribute, Type sortAsType)
        {
            this.attribute = attribute;
            this.sortAsType = sortAsType ?? typeof(string);
        }

        public int Compare(ReplayManagerObject x, ReplayManagerObject y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            string xs = x[attribute];
            string ys = y[attribute];
            if (sortAsType == typeof(string))
            {
                return string.Compare(xs, ys, StringComparison.CurrentCultureIgnoreCase);
            }

            // A value that cannot be read as the type sorts before every readable value.
            IComparable xv = ConvertValue(xs);
            IComparable yv = ConvertValue(ys);
            if (xv == null || yv == null)
            {
                return (xv == null ? 0 : 1) - (yv == null ? 0 : 1);
            }
            return xv.CompareTo(yv);
        }

        private IComparable ConvertValue(string value)
        {
            try
            {
                if (sortAsType == typeof(DateTime))
                {
                    return DateTime.Parse(value);
                }
                if (sortAsType == typeof(Guid))
                {
                    return new Guid(value);
                }
                if (sortAsType.IsEnum)
                {
                    return (IComparable)Enum.Parse(sortAsType, value, true);
                }
                return (IComparable)Convert.ChangeType(value, sortAsType, CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }
    }
}
