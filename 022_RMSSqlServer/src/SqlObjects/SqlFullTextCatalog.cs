/*
 * Records a full-text catalog's name and root path, with a root mount point that callers fill in
 * later.
 */
namespace RMSSqlServer.SqlObjects
{
    public class SqlFullTextCatalog
    {
        string name;
        string rootPath;
        /// <summary>
        /// Stays null until the RootMountPoint setter is called, since the constructor does not set
        /// it.
        /// </summary>
        string rootMountPoint;

        public SqlFullTextCatalog(string catalogName, string catalogPath)
        {
            name = catalogName;
            rootPath = catalogPath;
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string RootPath
        {
            get { return rootPath; }
            set { rootPath = value; }
        }

        public string RootMountPoint
        {
            get { return rootMountPoint; }
            set { rootMountPoint = value; }
        }
    }
}
