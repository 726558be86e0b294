using System.Xml;
using System.Collections.Generic;

namespace StorageCenterAPI.Ports
{
    /// <summary>
    /// Represents a physical Galnoren objects, such as a Controller card or Controller port.
    /// </summary>
    public abstract class GenericDeviceObject : GalnorenObject
    {
        #region data structures
        /// <summary>
        /// Attribute denoting the controller this port belongs to.
        /// </summary>
        public static readonly string ATTRIBUTE_ControllerIndex = "ControllerIndex";
        /// <summary>
        /// Attribute denoting the index number on the storage system's database for this object.
        /// </summary>
        public static readonly string ATTRIBUTE_ObjIndex = "ObjIndex";
        #endregion

        /// <summary>
        /// Builds the list of attributes need to uniquely identify device objects. Overloaded from GalnorenObject
        /// </summary>
        /// <returns>List with the names of XML attributes needed to create a unique map key.</returns>
        protected override List<string> GetKeyAttributes()
        {
            // Both attributes form the key, so two objects with the same ObjIndex on different
            // controllers map to separate entries. Dropping ControllerIndex from this list would
            // let them collide in the map.
            return new List<string>() { ATTRIBUTE_ControllerIndex, ATTRIBUTE_ObjIndex };
        }

        /// <summary>
        /// Only to be used by subclass objects.
        /// </summary>
        /// <param name="iNodeList"></param>
        protected GenericDeviceObject(XmlNodeList iNodeList) :base(iNodeList)
        {
            
        }

        /// <summary> Returns the controller's index number for this port. </summary>
        /// <value> The controller number. </value>
        public uint ControllerIndex
        {
            get
            {
                // Read from the XML on every access rather than cached, so it always reflects the
                // node list the object was built from.
                return GetAttributeUInt(ATTRIBUTE_ControllerIndex);
            }
        }
        /// <summary> Returns the index number on the storage system's database for this object. Used for many DB 'SQL' type operations.</summary>
        /// <value> The object index. </value>
        public uint ObjectIndex
        {
            get
            {
                // Pairs with ControllerIndex to form the map key; on its own it is not used as the
                // key here.
                return GetAttributeUInt(ATTRIBUTE_ObjIndex);
            }
        }
    }
}
