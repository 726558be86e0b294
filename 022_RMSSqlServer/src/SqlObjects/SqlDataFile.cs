namespace RMSSqlServer.SqlObjects
{
    /// <summary>
    /// One data file of a file group: its logical name, its physical path and the mount point of
    /// the volume that holds it. The mount point stays null until assigned.
    /// </summary>
    public class SqlDataFile
    {
        string name;
        string fileName;
        string fileMountPoint;

        public SqlDataFile(string dataFileName, string dataFilePath)
        {
            name = dataFileName;
            fileName = dataFilePath;
        }
        public string Name
        {
            get { return name; }
        }
        public string FileName
        {
            get { return fileName; }
        }

        public string FileMountPoint
        {
            get { return fileMountPoint; }
            set { fileMountPoint = value; }
        }
    }
}
