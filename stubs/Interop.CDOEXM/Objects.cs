// Stands in for the CDOEXM COM objects of Exchange 2000/2003 (cdoexm.dll): the server, storage
// group, mailbox store and public store objects, each opened by its directory name through its
// DataSource. This machine has no Exchange 2003 server, so opening any of them fails as CDOEXM does
// when the object named does not exist, and nothing else can be reached.
using System;
using System.Runtime.InteropServices;

namespace Interop.CDOEXM
{
    public enum CDOEXMStoreDBStatus
    {
        adStoreMounted = 0,
        adStoreDismounted = 1,
        adStoreMounting = 2,
        adStoreDismounting = 3
    }

    public interface IDataSource2
    {
        void Open(string sourceURL, object activeConnection, ADODB.ConnectModeEnum mode, ADODB.RecordCreateOptionsEnum createOptions, ADODB.RecordOpenOptionsEnum options, string userName, string password);
    }

    public interface ExchangeServer
    {
        IDataSource2 DataSource { get; }
        string Name { get; }
        string ExchangeVersion { get; }
        object[] StorageGroups { get; }
    }

    public interface StorageGroup
    {
        IDataSource2 DataSource { get; }
        string Name { get; }
        string LogFilePath { get; }
        string SystemFilePath { get; }
        object[] MailboxStoreDBs { get; }
        object[] PublicStoreDBs { get; }
        void MoveLogFiles(string logFilePath, int flags);
        void MoveSystemFiles(string systemFilePath, int flags);
    }

    public interface MailboxStoreDB
    {
        IDataSource2 DataSource { get; }
        string Name { get; }
        string DBPath { get; }
        string SLVPath { get; }
        CDOEXMStoreDBStatus Status { get; }
        bool Enabled { get; }
        void Mount(int timeout);
        void Dismount(int timeout);
        void MoveDataFiles(string dbPath, string slvPath, int flags);
    }

    public interface PublicStoreDB : MailboxStoreDB
    {
    }

    /// <summary>
    /// The directory object a CDOEXM object is bound to. Every object named is absent here.
    /// </summary>
    internal sealed class DataSource : IDataSource2
    {
        internal string Url { get; private set; }

        public void Open(string sourceURL, object activeConnection, ADODB.ConnectModeEnum mode, ADODB.RecordCreateOptionsEnum createOptions, ADODB.RecordOpenOptionsEnum options, string userName, string password)
        {
            // DB_E_NOTFOUND: no Exchange 2000/2003 object of that name exists on this machine.
            throw new COMException(string.Format("The Exchange object '{0}' was not found.", sourceURL), unchecked((int)0x80040E19));
        }

        internal T Bound<T>(T value)
        {
            if (Url == null)
                throw new COMException("The object is not bound to a data source.", unchecked((int)0x80004005));
            return value;
        }
    }

    public class ExchangeServerClass : ExchangeServer
    {
        private readonly DataSource source = new DataSource();
        public IDataSource2 DataSource { get { return source; } }
        public string Name { get { return source.Bound<string>(null); } }
        public string ExchangeVersion { get { return source.Bound<string>(null); } }
        public object[] StorageGroups { get { return source.Bound<object[]>(null); } }
    }

    public class StorageGroupClass : StorageGroup
    {
        private readonly DataSource source = new DataSource();
        public IDataSource2 DataSource { get { return source; } }
        public string Name { get { return source.Bound<string>(null); } }
        public string LogFilePath { get { return source.Bound<string>(null); } }
        public string SystemFilePath { get { return source.Bound<string>(null); } }
        public object[] MailboxStoreDBs { get { return source.Bound<object[]>(null); } }
        public object[] PublicStoreDBs { get { return source.Bound<object[]>(null); } }
        public void MoveLogFiles(string logFilePath, int flags) { source.Bound(0); }
        public void MoveSystemFiles(string systemFilePath, int flags) { source.Bound(0); }
    }

    public class MailboxStoreDBClass : MailboxStoreDB
    {
        private readonly DataSource source = new DataSource();
        public IDataSource2 DataSource { get { return source; } }
        public string Name { get { return source.Bound<string>(null); } }
        public string DBPath { get { return source.Bound<string>(null); } }
        public string SLVPath { get { return source.Bound<string>(null); } }
        public CDOEXMStoreDBStatus Status { get { return source.Bound(CDOEXMStoreDBStatus.adStoreDismounted); } }
        public bool Enabled { get { return source.Bound(false); } }
        public void Mount(int timeout) { source.Bound(0); }
        public void Dismount(int timeout) { source.Bound(0); }
        public void MoveDataFiles(string dbPath, string slvPath, int flags) { source.Bound(0); }
    }

    public class PublicStoreDBClass : MailboxStoreDBClass, PublicStoreDB
    {
    }
}
