/*
 * Builds an in-memory tree of named keys, each holding named values and child keys, and reads and
 * writes that tree as XML. A Key owns its lists of child Keys and KeyValue entries. CreateSubKey
 * and SetValue look a name up before adding it, so entries added through them are unique per
 * level. Values marked Protected are kept as hex text of bytes encrypted with the Windows data
 * protection API at machine scope, and they are decrypted on each read. Serialization writes a
 * Values block and then a SubKeys block for every key, recursing through WriteKey, and the hex
 * helpers at the end turn bytes into text and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Security.Cryptography;

namespace ReplayManagerCommon.Common
{
	/// <summary>
	/// A node of the tree: a root has a null parent, and every other key points to the key that
	/// created it.
	/// </summary>
	public class Key : IXmlSerializable
	{
		#region Members
		/// <summary>
		/// Null for a root; CopyPathTo follows these links upward.
		/// </summary>
		private Key _parent;
		private string _name;
		/// <summary>
		/// Adds and removes take a lock on this list, but lookups and enumeration read it without
		/// the lock.
		/// </summary>
		List<Key> _subKeys = new List<Key>();
		List<KeyValue> _values = new List<KeyValue>();
		#endregion

		#region CTORs
		/// <summary>
		/// Leaves the name and parent null; ReadXml fills in the name later.
		/// </summary>
		internal Key()
		{
		}

		internal Key(Key parent, string name)
		{
			_parent = parent;
			_name = name;
		}
		#endregion

		#region Properties
		public string Name
		{
			get { return _name; }
		}

		public int SubKeyCount
		{
			get { return _subKeys.Count; }
		}

		public int ValueCount
		{
			get { return _values.Count; }
		}

		public Key Parent
		{
			get { return _parent; }
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Rebuilds this key's chain of names, from its root down, beneath destKey and returns the
		/// copy of this key. Example: for C in A/B/C with destKey D, it yields D/A/B/C and returns
		/// that C; with a null destKey, A becomes a new root. Only names are copied, never values.
		/// </summary>
		internal Key CopyPathTo(Key destKey)
		{
			Stack<Key> namesOfPathKeys = new Stack<Key>();
			Key currKey = this;

			// This key is pushed first, so it is popped last and ends up deepest.
			namesOfPathKeys.Push(this);
			while(currKey.Parent != null)
			{
				namesOfPathKeys.Push(currKey.Parent);
				currKey = currKey.Parent;
			}

			while(namesOfPathKeys.Count > 0)
			{
				// Only the first pop can see a null destKey; every later pass extends the key made
				// by the pass before.
				if(destKey == null)
					destKey = new Key(null, namesOfPathKeys.Pop().Name);
				else
					destKey = destKey.CreateSubKey(namesOfPathKeys.Pop().Name);
			}

			return destKey;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Returns the existing child when the name is already there. The lookup runs outside the
		/// lock, which covers only the add.
		/// </summary>
		public Key CreateSubKey(string name)
		{
			Key hKey = OpenSubKey(name);
			if(hKey == null)
			{
				hKey = new Key(this, name);
				lock(_subKeys)
				{
					_subKeys.Add(hKey);
				}
			}

			return hKey;
		}

		public Key OpenSubKey(string name)
		{
			// Yields the first child whose name matches exactly (ordinal, case-sensitive), or null
			// when there is none.
			return _subKeys.Where(k => k.Name == name).DefaultIfEmpty(null).FirstOrDefault();
		}

		/// <summary>
		/// Removes the first child with the name. A missing name is ignored unless
		/// throwOnMissingSubKey is set.
		/// </summary>
		public void DeleteSubKey(string name, bool throwOnMissingSubKey = false)
		{
			Key key = this.OpenSubKey(name);
			if(key != null)
			{
				lock(_subKeys)
				{
					_subKeys.Remove(key);
				}
			}
			else
				if(throwOnMissingSubKey)
					throw new ArgumentException(string.Format("Error deleting subkey '{0}' as it does not exist.", name), "name");
		}

		/// <summary>
		/// Works like DeleteSubKey, but on this key's values.
		/// </summary>
		public void DeleteValue(string name, bool throwOnMissingValue = false)
		{
			var val = _values.Where(v => v.Name == name).DefaultIfEmpty(null).FirstOrDefault();
			if(val != null)
			{
				lock(_values)
				{
					_values.Remove(val);
				}
			}
			else
				if(throwOnMissingValue)
					throw new ArgumentException(string.Format("Error deleting value '{0}' as it does not exist.", name), "name");
		}

		/// <summary>
		/// Select wraps the list, so callers get a lazy view rather than the List itself. Changing
		/// the list while enumerating it makes the enumerator throw.
		/// </summary>
		public IEnumerable<KeyValue> GetValues()
		{
			return _values.Select(v => v);
		}

		public IEnumerable<Key> GetSubKeys()
		{
			return _subKeys.Select(k => k);
		}

		/// <summary>
		/// Under the values lock, either updates the matching entry in place or appends a new one,
		/// and returns that entry. An update also resets the protection and sync flags, so leaving
		/// protect at its default unprotects a value that was protected.
		/// </summary>
		public KeyValue SetValue(string name, object value, ProtectionLevel protect = ProtectionLevel.NotProtected, bool synchronize = false)
		{
			KeyValue val;
			lock(_values)
			{
				val = _values.Where(v => v.Name == name).DefaultIfEmpty(null).FirstOrDefault();
				if(val == null)
				{
					val = new KeyValue(this, name, value, protect, synchronize);
					_values.Add(val);
				}
				else
					val.SetValue(value, protect, synchronize);
			}

			return val;
		}

		/// <summary>
		/// Returns defaultValue only when no entry has the name. An entry holding null returns
		/// null, and protected entries come back decrypted.
		/// </summary>
		public object GetValue(string name, object defaultValue = null)
		{
			KeyValue val;
			lock(_values)
				val = _values.Where(v => v.Name == name).DefaultIfEmpty(null).FirstOrDefault();
			if(val != null)
				return val.Value;

			return defaultValue;
		}

		/// <summary>
		/// Serializes this key and its whole subtree to an XML string in the config namespace.
		/// </summary>
		public override string ToString()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Key), XmlConfig.XmlConfigNameSpace);

			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, this);

			return writer.ToString();
		}

		public bool ValueExists(string name)
		{
			return _values.Where(v => v.Name == name).DefaultIfEmpty(null).FirstOrDefault() != null;
		}
		#endregion

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Walks the reader to its end and hands each Key element to ReadKeyNode, which fills this
		/// key's name, values and children.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			while(!reader.EOF)
			{
				if(reader.NodeType == XmlNodeType.Element && reader.Name == "Key")
					ReadKeyNode(reader);

				reader.Read();
			}
		}

		/// <summary>
		/// XmlSerializer has already opened the root element, so only the attributes and children
		/// go here. Children use WriteKey, which writes its own Key element.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("name", this.Name);
			writer.WriteAttributeString("xmlns", XmlConfig.XmlConfigNameSpace);

			this.WriteValues(writer);
			this.WriteSubKeys(writer);
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Takes the name from the current element, then reads through a subtree reader so the loop
		/// stops at this element's end tag.
		/// </summary>
		void ReadKeyNode(XmlReader reader)
		{
			_name = reader.GetAttribute("name");

			XmlReader keyReader = reader.ReadSubtree();

			// jump onto the Key tag
			keyReader.Read();
			while(!keyReader.EOF)
			{
				if(keyReader.NodeType == XmlNodeType.Element)
				{
					if(keyReader.Name == "SubKeys")
						ReadSubKeys(keyReader);
					else if(keyReader.Name == "Values")
						ReadValues(keyReader);
				}

				keyReader.Read();
			}
		}

		/// <summary>
		/// Each Key element in the block becomes a child of this key. No name check is made, so
		/// duplicate names in the XML stay duplicates.
		/// </summary>
		void ReadSubKeys(XmlReader reader)
		{
			XmlReader subKeyReader = reader.ReadSubtree();

			subKeyReader.Read();
			while(!subKeyReader.EOF)
			{
				if(subKeyReader.NodeType == XmlNodeType.Element && subKeyReader.Name == "Key")
				{
					Key subKey = new Key(this, reader.GetAttribute("name"));
					subKey.ReadKeyNode(reader);
					_subKeys.Add(subKey);
				}

				subKeyReader.Read();
			}
		}

		/// <summary>
		/// Each Value node is parsed by KeyValue.ReadXml and then appended, with this key as its
		/// parent.
		/// </summary>
		void ReadValues(XmlReader reader)
		{
			XmlReader valueReader = reader.ReadSubtree();

			valueReader.Read();
			while(!valueReader.EOF)
			{
				if(valueReader.Name == "Value")
				{
					KeyValue val = new KeyValue(this);
					val.ReadXml(valueReader);
					_values.Add(val);
				}

				valueReader.Read();
			}
		}

		/// <summary>
		/// The recursion through WriteSubKeys writes the whole subtree beneath this key.
		/// </summary>
		void WriteKey(XmlWriter writer)
		{
			writer.WriteStartElement("Key");
			writer.WriteAttributeString("name", this.Name);

			this.WriteValues(writer);
			this.WriteSubKeys(writer);

			writer.WriteEndElement();
		}

		void WriteSubKeys(XmlWriter writer)
		{
			// An empty list writes no block at all, and the readers accept that it is missing.
			if(_subKeys.Count > 0)
			{
				writer.WriteStartElement("SubKeys");

				_subKeys.ForEach(s =>
				{
					s.WriteKey(writer);
				});

				writer.WriteEndElement();
			}
		}

		void WriteValues(XmlWriter writer)
		{
			if(_values.Count > 0)
			{
				writer.WriteStartElement("Values");

				_values.ForEach(v =>
				{
					v.WriteXml(writer);
				});

				writer.WriteEndElement();
			}
		}
		#endregion

		#region KeyValue Class
		/// <summary>
		/// One named entry, holding either its plain value or encrypted hex text, depending on
		/// _protect.
		/// </summary>
		public class KeyValue : IXmlSerializable
		{
			#region Members
			private Key _parent;
			private string _name;
			/// <summary>
			/// When Protected, this holds the hex string of the encrypted bytes, not the caller's
			/// object.
			/// </summary>
			private object _value;
			// The type of the value before it was encrypted, so Decrypt can give it back.
			private string _valueType;
			private ProtectionLevel _protect;
			private bool _synchronize;
			/// <summary>
			/// Guards _value inside the Value property only.
			/// </summary>
			private object _valueLock = new object();

			// NOTE! : This needs to stay the same forever.
			Guid xmlConfigKey = new Guid("{2C7B3217-33C4-48ED-B04F-A0EA1AAEBFEF}");
			#endregion

			#region CTORs
			internal KeyValue(Key parent)
			{
				_parent = parent;
			}

			internal KeyValue(Key parent, string name, ProtectionLevel protect = ProtectionLevel.NotProtected)
				: this(parent)
			{
				_name = name;
				_protect = protect;
			}

			/// <summary>
			/// protect is assigned before Value, so the setter encrypts according to the right
			/// level.
			/// </summary>
			internal KeyValue(Key parent, string name, object value, ProtectionLevel protect = ProtectionLevel.NotProtected, bool synchronize = false)
				: this(parent, name, protect)
			{
				Value = value;
				_synchronize = synchronize;
			}
			#endregion

			#region Properties
			public string Name
			{
				get { return _name; }
			}

			public ProtectionLevel Protect
			{
				get { return _protect; }
			}

			public bool Synchronize
			{
				get { return _synchronize; }
				set { _synchronize = value; }
			}

			public object Value
			{
				get
				{
					lock(_valueLock)
					{
						// Decrypts on every read, and the result's type follows _valueType.
						if(_protect == ProtectionLevel.Protected)
							return Decrypt(_value.ToString());

						return _value;
					}
				}
				private set
				{
					lock(_valueLock)
					{
						// NUL characters become spaces and the string is trimmed, so "ab\0\0" is
						// stored as "ab".
						if(value is string)
							value = ((string)value).Replace('\0', ' ').Trim();

						// int and byte[] keep their type for encryption; any other value is turned
						// into its string form and so comes back as a string.
						if(_protect == ProtectionLevel.Protected)
							_value = Encrypt(value is int || value is byte[] ? value : value.ToString());
						else
							_value = value;
					}
				}
			}
			#endregion

			#region Internal Methods
			/// <summary>
			/// Replaces the hex text with the decrypted value and flips the level, so later reads
			/// skip decryption.
			/// </summary>
			internal void UnprotectValue()
			{
				if(_protect == ProtectionLevel.Protected)
				{
					_value = Decrypt((string)_value);
					_protect = ProtectionLevel.Unprotected;
				}
			}

			/// <summary>
			/// Encrypts _value in place. Types other than string, int or byte[] become an empty
			/// string.
			/// </summary>
			internal void ProtectValue()
			{
				if(_protect != ProtectionLevel.Protected)
				{
					_value = Encrypt(_value);
					_protect = ProtectionLevel.Protected;
				}
			}
			#endregion

			#region Public Methods
			/// <summary>
			/// The level is set before assigning, so the setter encrypts by the new protection
			/// rather than the old one.
			/// </summary>
			public void SetValue(object value, ProtectionLevel protect = ProtectionLevel.NotProtected, bool synchronize = false)
			{
				_protect = protect;
				_synchronize = synchronize;
				Value = value;
			}

			/// <summary>
			/// Passes the decrypted Value, which the destination encrypts again when the level is
			/// Protected.
			/// </summary>
			public void CopyTo(Key destination)
			{
				if(destination != null)
					destination.SetValue(_name, Value, _protect, _synchronize);
			}
			#endregion

			#region IXmlSerializable Members

			/// <summary>
			/// The result feeds the XML value attribute. Protected entries give their stored hex,
			/// bytes give hex, and unhandled types give "".
			/// </summary>
			public override string ToString()
			{
				string ret = "";
				// NOTE - This is the string representation - not the actual value
				// o this is just for something to look at when previewing the xml/toString()
				if(_protect == ProtectionLevel.Protected)
					ret = (string)_value;
				else if(this.Value is string)
					ret = (string)_value;
				else if(this.Value is int)
					ret = ((int)_value).ToString();
				else if(this.Value is byte[])
					ret = ((byte[])_value).ToHexString();

				return ret;
			}
			/// <summary>
			/// Records the runtime type name, then turns the value into bytes: UTF-8 for strings,
			/// the four BitConverter bytes for an int, or the raw array. It encrypts them at
			/// machine scope with the GUID's bytes as extra entropy and returns the result as hex.
			/// </summary>
			private string Encrypt(object value)
			{
				byte[] val = null;
				string ret = "";

				_valueType = value?.GetType().ToString();
				if(value is string)
					val = new UTF8Encoding().GetBytes((string)value);
				else if(value is int)
					val = BitConverter.GetBytes((int)value);
				else if(value is byte[])
					val = (byte[])value;

				if(val != null)
					ret = ProtectedData.Protect(val, xmlConfigKey.ToByteArray(), DataProtectionScope.LocalMachine).ToHexString();

				return ret;
			}

			/// <summary>
			/// Reverses Encrypt: hex to bytes, then unprotect with the same entropy and scope, then
			/// rebuild the value by _valueType. An unrecognised type gives null.
			/// </summary>
			public object Decrypt(string value)
			{
				byte[] val = ProtectedData.Unprotect(value.ToBytes(), xmlConfigKey.ToByteArray(), DataProtectionScope.LocalMachine);

				object ret = null;
				if(_valueType == typeof(string).ToString())
					ret = new UTF8Encoding().GetString(val);
				else if(_valueType == typeof(int).ToString())
					ret = BitConverter.ToInt32(val, 0);
				else if(_valueType == typeof(byte[]).ToString())
					ret = val;
				return ret;
			}


			public XmlSchema GetSchema()
			{
				return null;
			}

			/// <summary>
			/// Enum.Parse throws when the protected attribute is missing or unknown. Protected
			/// entries keep their hex text plus type for the getter to decrypt, and an unknown
			/// plain type leaves _value null.
			/// </summary>
			public void ReadXml(XmlReader reader)
			{
				_name = reader.GetAttribute("name");
				_protect = (ProtectionLevel)Enum.Parse(typeof(ProtectionLevel), reader.GetAttribute("protected"));
				_valueType = reader.GetAttribute("type");

				if(_protect == ProtectionLevel.Protected)
					_value = reader.GetAttribute("value");
				else
				{
					switch(reader.GetAttribute("type"))
					{
						case "System.String":
							_value = reader.GetAttribute("value");
							break;
						case "System.Int32":
							_value = Int32.Parse(reader.GetAttribute("value"));
							break;
						case "System.Byte[]":
							_value = reader.GetAttribute("value").ToBytes();
							break;
						default:
							break;
					}
				}
			}

			public void WriteXml(XmlWriter writer)
			{
				try
				{
					writer.WriteStartElement("Value");
					writer.WriteAttributeString("name", this.Name);
					writer.WriteAttributeString("protected", Protect.ToString());
					writer.WriteAttributeString("value", ToString());
					// For a protected entry this is the decrypted value's type, which ReadXml
					// later stores for Decrypt.
					writer.WriteAttributeString("type", this.Value.GetType().ToString());
					writer.WriteEndElement();
				}
				catch(Exception ex)
				{
					string error = ex.Message;
				}
			}

			#endregion
		}
		#endregion
	}

	// A very basic extension method to convert byte[] to a human readable hex string for storage.
	public static class HexStringExtensions
	{
		/// <summary>
		/// Writes two lowercase hex digits per byte, separated by single spaces. {0x0A, 0xFF} gives
		/// "0a ff", and an empty array gives "".
		/// </summary>
		public static string ToHexString(this byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < bytes.Length; i++)
			{
				sb.AppendFormat("{0:x2}", bytes[i]);
				if(i < bytes.Length - 1)
					sb.Append(' ');
			}
			return sb.ToString();
		}

		/// <summary>
		/// Splits on single spaces and parses each part as hex, so "0a ff" gives {10, 255}. An
		/// empty string yields one empty part, and byte.Parse throws a FormatException on it.
		/// </summary>
		public static byte[] ToBytes(this string hexString)
		{
			string[] parts = hexString.Split(' ');
			byte[] ret = new byte[parts.Length];
			for(int i = 0; i < parts.Length; i++)
				ret[i] = byte.Parse(parts[i], System.Globalization.NumberStyles.HexNumber);

			return ret;
		}
	}
}
