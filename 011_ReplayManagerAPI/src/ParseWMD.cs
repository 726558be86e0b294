/*
 * Selects and queries one writer metadata XML document. The supplied text, taken from a restore
 * point on a host or passed in directly, holds several documents separated by break markers, and
 * the constructor keeps the first piece whose friendlyName attribute equals the writer name. The
 * two query methods then read that stored XDocument, looking only at elements in the
 * VssWriterMetadataInfo schema namespace, to list component names or to map file paths to their
 * filespecs.
 */
namespace ReplayManagerAPI
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Xml.Linq;
  using ReplayManagerAPI.Extension;

  public class ParseWMD
  {
    const string STR_ComponentName = "componentName";
    const string STR_LogicalPath = "logicalPath";
    const string STR_XschemaVssWriterMetadataInfo = "x-schema:#VssWriterMetadataInfo";

    private XDocument xmlWMD;

    public ParseWMD(string rmHost, RMRestorePoint restorePoint, string writerName)
    {
      string document = restorePoint.GetWriterMetadataDoc(rmHost);
      LoadWMD(document, writerName);
    }
    
    public ParseWMD(string document, string writerName)
    {
      LoadWMD(document, writerName);             
    }

    private void LoadWMD(string document, string writerName)
    {
      // RemoveEmptyEntries drops empty pieces, such as one left after a trailing marker, so each
      // remaining piece is parsed as its own XML document.
      string[] wmdList = document.Split(new string[] { "<!-- BREAK -->" }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string wmd in wmdList)
      {
        // A plain substring test on the exact attribute text. The break stops at the first piece
        // that matches, so any later piece for the same writer is ignored.
        if (wmd.Contains("friendlyName=\"" + writerName + "\""))
        {
          using (StringReader sr = new StringReader(wmd))
          {
            xmlWMD = XDocument.Load(sr);
          }

          break;
        }
      }

      // Throwing here means the constructors never finish without a document, so the query methods
      // can use xmlWMD without a null check.
      if (xmlWMD == null)
      {
        throw new ApplicationException(string.Format("Unable to find the Writer Metadata document for {0}", writerName));
      }
    }

    public Dictionary<string, string> GetFileGroups(string instanceName, string componentName)
    {
      Dictionary<string, string> groups = new Dictionary<string, string>();

      // Both logicalPath and componentName must match exactly. An element that lacks either
      // attribute casts to null and only matches when the argument is also null.
      var filegroups = xmlWMD
        .Root
        .Descendants()
        .Where(el =>
          ((string)el.Attribute(STR_LogicalPath) == instanceName)
          && ((string)el.Attribute(STR_ComponentName) == componentName)
          && (el.Name.Namespace == STR_XschemaVssWriterMetadataInfo));

      if (filegroups.Count() > 0)
      {
        
        // Descendants of every matching component are visited, so files from several matching
        // components merge into one map.
        foreach (XElement el in filegroups.Descendants())
        {
          string path = (string)el.Attribute("path");
          string filespec = (string)el.Attribute("filespec");
          if (!groups.ContainsKey(path))
          {
            groups.Add(path, filespec);
          }
          else
          {
            // Repeated paths are joined instead of replaced. For example, path "D:\Data" seen with
            // "a.mdf" and then "b.ndf" ends up as "a.mdf, b.ndf".
            groups[path] = (groups[path]) + ", " + filespec;
          }
        }
      }

      return groups;
    }

    public IList<string> GetKnownComponents()
    {
      List<string> components = new List<string>();

      // Duplicate names are kept, and the list follows document order.
      var allWithComp = xmlWMD
        .Root
        .Descendants().Where(el => (string)el.Attribute(STR_ComponentName) != null && el.Name.Namespace == STR_XschemaVssWriterMetadataInfo);

      foreach (XElement el in allWithComp)
      {
        components.Add(el.Attribute(STR_ComponentName).Value);
      }

      return components;
    }

  }
}
