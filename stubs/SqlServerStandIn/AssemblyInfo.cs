// Stand-in for the version of SQL Server Management Objects (Microsoft.SqlServer.Smo) the stand-in
// plays: 022_RMSSqlServer reads it to choose the SQL Server 2008 (10) and 2012 (11) members.
using System.Reflection;

[assembly: AssemblyVersion("13.0.0.0")]
