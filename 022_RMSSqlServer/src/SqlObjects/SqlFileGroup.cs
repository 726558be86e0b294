/*
 * Names one file group and holds the list of data files it contains; the name stays settable after
 * construction.
 */
using System.Collections.Generic;

namespace RMSSqlServer.SqlObjects
{
    public class SqlFileGroup
    {
        private string name;
        private List<SqlDataFile> dataFiles = new List<SqlDataFile>(0);

        /// <summary>
        /// The passed list replaces the empty initial one as is, so null stays null.
        /// </summary>
        public SqlFileGroup(string fileGroupName, List<SqlDataFile> fileGroupDataFiles)
        {
            name = fileGroupName;
            dataFiles = fileGroupDataFiles;
        }

        public string Name
        {
            get { return name; }
            set { name = value;  }
        }
        public List<SqlDataFile> Files
        {
            get { return dataFiles;  }
        }
    }
 
}
