namespace RMSSqlServer.SqlObjects
{
    /// <summary>
    /// One transaction log file of a database: its logical name, its physical path and the mount point of
    /// the volume that holds it. The mount point stays null until assigned.
    /// </summary>
    public class SqlLogFile
    {
        string name;
        string fileName;
        string fileMountPoint;

        public SqlLogFile(string logFileName, string logFilePath)
        {
            name = logFileName;
            fileName = logFilePath;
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
