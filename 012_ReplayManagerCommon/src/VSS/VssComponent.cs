/*
 * Holds one VSS writer component and can be serialized. It is filled either through property
 * setters or by reading the component's XML with Initialize(XmlTextReader), which reads from the
 * reader's current position up to a component end tag at depth 2. Child filedescriptor and
 * dependency elements are handed, with the same reader, to their own Initialize methods. Text
 * under the component's field elements is stored by element name. At the end tag,
 * ComponentInitialize derives case-insensitively unique affected paths and volumes from the file
 * descriptors and logs a summary. IsAncestorOf relates components by full-path prefix.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MsStorLib.VSS;
using Galnoren.Common.Logging;
using ReplayManagerCommon.Common;

namespace ReplayManagerCommon.VSS
{
  //==========================================================
  // VssComponent
  //
  //! This class defines a data structure for VSS writer components.
  //==========================================================
  [Serializable]
  public class VssComponent
  {
    //==========================================================
    // NOTE: constructor is Default c'tor.
    //==========================================================
    #region Construction/Destruction

    public VssComponent()
    {
    }
    #endregion

    //==========================================================
    // properties
    //==========================================================
    #region Properties
    public bool IsExcluded
    {
      get { return isExcluded; }
      set { isExcluded = value; }
    }

    public bool NotifyOnBackupComplete
    {
      get { return notifyOnBackupComplete; }
      set { notifyOnBackupComplete = value; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public string WriterName
    {
      get { return writerName; }
      set { writerName = value; }
    }

    public string LogicalPath
    {
      get { return logicalPath; }
      set { logicalPath = value; }
    }

    public string Caption
    {
      get { return caption; }
      set { caption = value; }
    }

    public VSS_COMPONENT_TYPE ComponentType
    {
      get { return type; }
      set { type = value; }
    }

    public bool IsSelectable
    {
      get { return isSelectable; }
      set { isSelectable = value; }
    }

    public string FullPath
    {
      get { return fullPath; }
      set { fullPath = value; }
    }

    public bool IsTopLevel
    {
      get { return isTopLevel; }
      set { isTopLevel = value; }
    }

    /// <summary>
    /// The four list properties have no setter, so callers can change their contents but not
    /// replace them; the parser and ComponentInitialize add to these same instances.
    /// </summary>
    public List<string> AffectedPaths
    {
      get { return affectedPaths; }
    }

    public List<string> AffectedVolumes
    {
      get { return affectedVolumes; }
    }

    public List<VssDependency> Dependencies
    {
      get { return dependencies; }
    }

    public List<VssFileDescriptor> Descriptors
    {
      get { return descriptors; }
    }

    /// <summary>
    /// The parser never sets RestoreOptions, RestoreMetadata, SubComponentCount, RestoreTarget,
    /// WriterName, IsTopLevel or IsExcluded; they change only through their setters.
    /// </summary>
    public string RestoreOptions
    {
      get { return restoreoptions; }
      set { restoreoptions = value; }
    }

    public string RestoreMetadata
    {
      get { return restoremetadata; }
      set { restoremetadata = value; }
    }

    public UInt32 SubComponentCount
    {
      get { return subcomponentcount; }
      set { subcomponentcount = value; }
    }

    public VSS_RESTORE_TARGET RestoreTarget
    {
      get { return restoreTarget; }
      set { restoreTarget = value; }
    }

    #endregion

    //==========================================================
    // methods
    //==========================================================
    #region INSTANCE_PUBLIC_METHODS

    // initialize
    public void Initialize()
    {
      // Derives the path and volume lists from whatever descriptors are already present, for
      // components built without XML.
      ComponentInitialize();
    }

    public void Initialize(XmlTextReader metaReader)
    {
      if (metaReader != null)
      {
        // Name of the most recent start element; a text node is assigned to whichever field this
        // names.
        string vlsCurrentElement = string.Empty;

        while (metaReader.Read())
        {
          if (metaReader.NodeType == XmlNodeType.Element)
          {
            vlsCurrentElement = metaReader.Name;

            // Depth-3 children of the component are file descriptors and dependencies; each child
            // initializer receives the reader and current depth and reads its own content from it.
            if (metaReader.Depth == 3 && metaReader.Name == "filedescriptor")
            {
              VssFileDescriptor vlsFD = new VssFileDescriptor();
              vlsFD.Initialize(metaReader, metaReader.Depth);
              this.descriptors.Add(vlsFD);
            }

            if (metaReader.Depth == 3 && metaReader.Name == "dependency")
            {
              VssDependency vlsDP = new VssDependency();
              vlsDP.Initialize(metaReader, metaReader.Depth);
              this.dependencies.Add(vlsDP);
            }

          }

          // This end tag is the only point where the parser builds the derived lists; if the
          // reader runs out first, the method returns with affectedPaths and affectedVolumes
          // unchanged.
          if (metaReader.NodeType == XmlNodeType.EndElement && metaReader.Depth == 2 && metaReader.Name == "component")
          {
            ComponentInitialize();
            return;
          }

          // Text at depth 4 is the value of a depth-3 field element such as name or type; unknown
          // element names are ignored.
          if (metaReader.NodeType == XmlNodeType.Text && metaReader.Depth == 4)
          {
            try
            {
              switch (vlsCurrentElement)
              {
                case "name":
                  this.name = metaReader.Value;
                  break;

                case "path":
                  // set logical path
                  this.logicalPath = metaReader.Value;
                  break;

                case "caption":
                  this.caption = metaReader.Value;
                  break;

                case "type":
                  // Any integer is cast to the enum without a range check.
                  this.type = (VSS_COMPONENT_TYPE)int.Parse(metaReader.Value);
                  break;

                case "selectable":
                  // Any nonzero value means true, so "2" selects just as "1" does.
                  this.isSelectable = (int.Parse(metaReader.Value) == 0) ? false : true;
                  break;

                case "notify":
                  this.notifyOnBackupComplete = (int.Parse(metaReader.Value) == 0) ? false : true;
                  break;

                case "fullpath":
                  this.fullPath = metaReader.Value;
                  break;

                default:
                  break;
              }
            }
            catch (Exception vlsException)
            {
              // A value that fails to parse is logged, the field keeps its earlier value, and
              // reading continues with the next node.
              Logger.WriteLog("VssComponent parser exception : {0}", vlsException.ToString());
            }
          }
        }
      }
    }
    /// <summary>
    /// Logs the component, then merges each descriptor's expanded path and affected volume into the
    /// lists, skipping entries already present regardless of case, so running it again adds no
    /// duplicates. Only the path list is sorted; volumes keep first-seen order.
    /// </summary>
    private void ComponentInitialize()
    {
      Logger.WriteLog(" ******** ComponentName = [{0}], Type = [{1}], Selectable = [{2}]",
                       this.name,
                       DisplayTextLookup.stringFromComponentType[this.type],
                       this.isSelectable.ToString());
      // gather a list of all of the files associated with this component.
      foreach (VssFileDescriptor vlsFD in this.descriptors)
      {
        // add to list
        if (!FindStringInList(vlsFD.ExpandedPath, this.affectedPaths))
        {
          this.affectedPaths.Add(vlsFD.ExpandedPath);
        }

        if (!FindStringInList(vlsFD.AffectedVolume, this.affectedVolumes))
        {
          this.affectedVolumes.Add(vlsFD.AffectedVolume);
        }
      }

      // sort the list
      this.affectedPaths.Sort();
    }
    #endregion
    #region ALIAS_METHODS

    #endregion


    //=====================================================================
    // METHOD : FindStringInList
    //
    //
    //=====================================================================
    #region INSTANCE_PRIVATE_METHODS
    private static bool FindStringInList(string strToFind, List<string> listToSearch)
    {
      // A linear, case-insensitive scan, so building the lists takes time quadratic in the number
      // of descriptors.
      foreach (string str in listToSearch)
      {
        if (string.Compare(strToFind, str, true) == 0)
          return true;
      }

      return false;
    }

    #endregion
    //=====================================================================
    // METHOD : IsAncestorOf
    //
    // checks if the paramter is a child or descendent of this component
    // 
    //
    //=====================================================================
    public bool IsAncestorOf(VssComponent ipDescendent)
    {
      // A descendant must have a strictly longer full path, so a component is never its own
      // ancestor, and equal or shorter paths return false before any comparison.
      bool blDescendent = false;

      // if descendent component has a shorter path then it is not ours.
      if (ipDescendent.FullPath.Length <= this.FullPath.Length)
        return false;

      // normalize strings for comparison 
      string vlsAncestor = ((this.fullPath.EndsWith("\\"))
                                        ? this.fullPath
                                        : string.Format("{0}\\", this.fullPath));

      // Both paths get a trailing backslash so the prefix test ends at a separator: ancestor
      // C:\Data becomes C:\Data\, which prefixes C:\Data\Logs\ (true, ignoring case) but not
      // C:\DataX\ (false).
      string vlsDescendent = ((ipDescendent.FullPath.EndsWith("\\"))
                                        ? ipDescendent.FullPath
                                        : string.Format("{0}\\", ipDescendent.FullPath));

      // if the begining of the child's path is the same as this components path, it is our child
      if (string.Compare(vlsAncestor, 0, vlsDescendent, 0, vlsAncestor.Length, true) == 0)
        blDescendent = true;
      else
        blDescendent = false;

      // return yea/nay
      return blDescendent;
    }

    //================================================================
    // DATA
    //================================================================
    #region INSTANCE_PUBLIC_DATA

    #endregion

    #region INSTANCE_PRIVATE_DATA
    private string name = string.Empty;
    private string caption = string.Empty;
    private string fullPath = string.Empty;
    private string writerName = string.Empty;
    private string logicalPath = string.Empty;

    /// <summary>
    /// New components start excluded until IsExcluded is set to false.
    /// </summary>
    private bool isExcluded = true;
    private bool isTopLevel = false;
    private bool isSelectable = false;

    private string restoreoptions = string.Empty;
    private string restoremetadata = string.Empty;

    private UInt32 subcomponentcount = 0;
    private bool notifyOnBackupComplete = false;

    private List<string> affectedPaths = new List<string>();
    private List<string> affectedVolumes = new List<string>();
    private List<VssDependency> dependencies = new List<VssDependency>();
    private List<VssFileDescriptor> descriptors = new List<VssFileDescriptor>();

    /// <summary>
    /// Both enums hold their zero value until they are parsed or set.
    /// </summary>
    private VSS_COMPONENT_TYPE type;
    private VSS_RESTORE_TARGET restoreTarget;
    #endregion

  }
}
