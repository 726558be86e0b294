// Stand-in for the SQL-DMO COM interop types (Interop.SQLDMO): the objects and members that
// 022_RMSSqlServer reads. SQLServerClass creates the SQL-DMO server object registered under its
// CLSID and reads it late-bound; where SQL-DMO is not registered (as on this machine) it throws, as
// the interop class does. 022 only uses it when that CLSID is registered.
using System;
using System.Collections;

namespace SQLDMO
{
	public interface SQLServer
	{
		bool LoginSecure { get; set; }
		void Connect(object ServerName, object Login, object Password);
		int VersionMajor { get; }
		int VersionMinor { get; }
		Databases Databases { get; }
	}

	public interface Database
	{
		string Name { get; }
		FileGroups FileGroups { get; }
		TransactionLog TransactionLog { get; }
		FullTextCatalogs FullTextCatalogs { get; }
	}

	public interface FileGroup
	{
		string Name { get; }
		DBFiles DBFiles { get; }
	}

	public interface DBFile
	{
		string Name { get; }
		string PhysicalName { get; }
	}

	public interface TransactionLog
	{
		LogFiles LogFiles { get; }
	}

	public interface LogFile
	{
		string Name { get; }
		string PhysicalName { get; }
	}

	public interface FullTextCatalog
	{
		string Name { get; }
		string RootPath { get; }
	}

	public interface Databases : IEnumerable
	{
		int Count { get; }
	}

	public interface FileGroups : IEnumerable
	{
		int Count { get; }
	}

	public interface DBFiles : IEnumerable
	{
		int Count { get; }
	}

	public interface LogFiles : IEnumerable
	{
		int Count { get; }
	}

	public interface FullTextCatalogs : IEnumerable
	{
		int Count { get; }
	}

	public class SQLServerClass : SQLServer
	{
		private const string SQLServerClsid = "10020200-E260-11CF-AE68-00AA004A34D5";

		private readonly dynamic server = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(SQLServerClsid), true));

		public bool LoginSecure
		{
			get { return server.LoginSecure; }
			set { server.LoginSecure = value; }
		}

		public void Connect(object ServerName, object Login, object Password)
		{
			server.Connect(ServerName, Login, Password);
		}

		public int VersionMajor { get { return server.VersionMajor; } }

		public int VersionMinor { get { return server.VersionMinor; } }

		public Databases Databases { get { return new Collection((object)server.Databases, item => new DatabaseObject(item)); } }
	}

	internal class DatabaseObject : Database
	{
		private readonly dynamic com;

		public DatabaseObject(object com) { this.com = com; }

		public string Name { get { return com.Name; } }

		public FileGroups FileGroups { get { return new Collection((object)com.FileGroups, item => new FileGroupObject(item)); } }

		public TransactionLog TransactionLog { get { return new TransactionLogObject(com.TransactionLog); } }

		public FullTextCatalogs FullTextCatalogs { get { return new Collection((object)com.FullTextCatalogs, item => new FileObject(item)); } }
	}

	internal class FileGroupObject : FileGroup
	{
		private readonly dynamic com;

		public FileGroupObject(object com) { this.com = com; }

		public string Name { get { return com.Name; } }

		public DBFiles DBFiles { get { return new Collection((object)com.DBFiles, item => new FileObject(item)); } }
	}

	internal class TransactionLogObject : TransactionLog
	{
		private readonly dynamic com;

		public TransactionLogObject(object com) { this.com = com; }

		public LogFiles LogFiles { get { return new Collection((object)com.LogFiles, item => new FileObject(item)); } }
	}

	/// <summary>A data file, log file or full-text catalog: each is a name and a path.</summary>
	internal class FileObject : DBFile, LogFile, FullTextCatalog
	{
		private readonly dynamic com;

		public FileObject(object com) { this.com = com; }

		public string Name { get { return com.Name; } }

		public string PhysicalName { get { return com.PhysicalName; } }

		public string RootPath { get { return com.RootPath; } }
	}

	internal class Collection : Databases, FileGroups, DBFiles, LogFiles, FullTextCatalogs
	{
		private readonly dynamic com;
		private readonly Func<object, object> wrap;

		public Collection(object com, Func<object, object> wrap)
		{
			this.com = com;
			this.wrap = wrap;
		}

		public int Count { get { return com.Count; } }

		public IEnumerator GetEnumerator()
		{
			foreach (object item in (IEnumerable)com)
			{
				yield return wrap(item);
			}
		}
	}
}
