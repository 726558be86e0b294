using System.Data.Common;
using System.Data.SQLite;
using Galnoren.Common.Logging;

namespace ReplayManager.Data.Sqlite
{
    /// <summary>
    /// Handles updating the database
    /// </summary>
    internal delegate int SchemaUpdateDelegate (SQLiteConnection connection, SQLiteTransaction dbTrans, int version);

    /// <summary>
    /// Handles updating the database, does not give a transaction and needs to manually control connections
    /// </summary>
    internal delegate int SchemaUpdateDelegateWithoutTransaction (SQLiteConnection connection, int version);
}
