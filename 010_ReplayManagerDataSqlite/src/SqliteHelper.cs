using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ReplayManager.Data.QueryModel;

namespace ReplayManager.Data.Sqlite
{
    /// <summary>
    /// Utility class for dealing with the Sqlite objects
    /// </summary>
    internal static class SqliteHelper
    {
        /// <summary>
        /// Database to connect to
        /// </summary>
        static string dataSource = SqliteDataProvider.ConnectionString;

        /// <summary>
        /// Replaces the data source with a new one
        /// </summary>
        /// <param name="newDataSource">New Data source</param>
        public static void Initialize(string newDataSource)
        {
            // Affects only calls made after this one. Readers that are already open keep their own
            // connections.
            dataSource = newDataSource;
        }

        /// <summary>
        /// Executes an non-query against the database
        /// </summary>
        /// <param name="sqlCommand">Sql Statement to run</param>
        /// <param name="parameters">Parameters to pass to the command</param>
        /// <returns>Return Code from the Sql server</returns>
        public static int ExecuteNonQuery(string sqlCommand, params SQLiteParameter[] parameters)
        {
            // Each call opens and disposes its own connection, so separate calls do not share one
            // transaction.
            using (SQLiteConnection connection = new SQLiteConnection (dataSource))
            {
                connection.Open ();
                return ExecuteNonQuery (connection, sqlCommand, parameters);
            }
        }

        /// <summary>
        /// Executes an non-query against the database
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="sqlCommand">Sql Statement to run</param>
        /// <param name="parameters">Parameters to pass to the command</param>
        /// <returns>Return Code from the Sql server</returns>
        public static int ExecuteNonQuery (SQLiteConnection connection, string sqlCommand, params SQLiteParameter[] parameters)
        {
            // Uses the caller's connection, which must already be open. This method never closes
            // that connection.
            using (SQLiteCommand command = connection.CreateCommand ())
            {
                command.CommandText = sqlCommand;
                // A null or empty array adds no parameters. The statement must then contain no @
                // placeholders.
                if (parameters != null && parameters.Length > 0)
                {
                    command.Parameters.AddRange (parameters);
                }

                return command.ExecuteNonQuery ();
            }
        }

        /// <summary>
        /// Executes a scalar query against the database
        /// </summary>
        /// <param name="sqlCommand">Sql Statement to run</param>
        /// <param name="parameters">Parameters to pass to the command</param>
        public static object ExecuteScalar(string sqlCommand, params SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = new SQLiteConnection (dataSource))
            {
                connection.Open ();
                return ExecuteScalar (connection, sqlCommand, parameters);
            }
        }

        /// <summary>
        /// Executes a scalar query against the database
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="sqlCommand">Sql Statement to run</param>
        /// <param name="parameters">Parameters to pass to the command</param>
        public static object ExecuteScalar (SQLiteConnection connection, string sqlCommand, params SQLiteParameter[] parameters)
        {
            // Uses the caller's connection, which must already be open. This method leaves that
            // connection open.
            using (SQLiteCommand command = connection.CreateCommand ())
            {
                command.CommandText = sqlCommand;
                if (parameters != null && parameters.Length > 0)
                {
                    command.Parameters.AddRange (parameters);
                }

                return command.ExecuteScalar ();
            }
        }

        /// <summary>
        /// Executes an query against the database
        /// </summary>
        /// <param name="sqlCommand">Sql Statement to run</param>
        /// <param name="parameters">Parameters to pass to the command</param>
        // No using(){}, we are returning the reader and the datasource connection stays open
        public static SQLiteDataReader ExecuteReader(string sqlCommand, params SQLiteParameter[] parameters)
        {
            // The connection is not disposed here. It closes only when the caller closes or
            // disposes the returned reader, through CommandBehavior.CloseConnection. A reader that
            // is never closed leaves the connection open.
            SQLiteConnection connection = new SQLiteConnection (dataSource);
            connection.Open ();
            // Command Behavior .CloseConnection will close connection when reader is closed
            return ExecuteReader (connection, CommandBehavior.CloseConnection, sqlCommand, parameters);
        }

        /// <summary>
        /// Executes an query against the database
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="commandBehavior">Command Behavior when executed</param>
        /// <param name="sqlCommand">Sql Statement to run</param>
        /// <param name="parameters">Parameters to pass to the command</param>
        // No using(){}, we are returning the reader and the parameter connection stays open
        public static SQLiteDataReader ExecuteReader (SQLiteConnection connection, CommandBehavior commandBehavior, string sqlCommand, params SQLiteParameter[] parameters)
        {
            // The command is not disposed here. Leaving it undisposed keeps the returned reader
            // usable. Whether the connection closes depends on the commandBehavior the caller
            // passes in.
            SQLiteCommand command = connection.CreateCommand ();
            command.CommandText = sqlCommand;
            if (parameters != null && parameters.Length > 0)
            {
                command.Parameters.AddRange (parameters);
            }

            return command.ExecuteReader (commandBehavior);
        }

        /// <summary>
        /// Returns the operator as a SQLite query friendly string
        /// </summary>
        /// <param name="criteriaOperator">The CriteriaOperator to return the string for</param>
        /// <returns></returns>
        internal static string GetOperatorForOperatorType (CriteriaOperator criteriaOperator)
        {
            switch (criteriaOperator)
            {
                case CriteriaOperator.Equal:
                    return "=";
                case CriteriaOperator.NotEqual:
                    return "!=";
                case CriteriaOperator.GreaterThan:
                    return ">";
                case CriteriaOperator.LesserThan:
                    return "<";
                case CriteriaOperator.GreaterThanOrEqual:
                    return ">=";
                case CriteriaOperator.LesserThanOrEqual:
                    return "<=";
                case CriteriaOperator.Like:
                    return "LIKE";
                case CriteriaOperator.NotLike:
                    return "NOT LIKE";
                case CriteriaOperator.IsNull:
                    return "IS NULL";
                case CriteriaOperator.IsNotNull:
                    return "IS NOT NULL";
                // Operators not listed fall back to equality rather than throwing an exception.
                default:
                    return "=";
            }
        }

        /// <summary>
        /// Generates Search string to filter objects and new query to use for FindObject
        /// </summary>
        /// <param name="query">Query Generated from QueryFactory</param>
        /// <param name="outputString">String builder to store the where clause</param>
        /// <returns>A new Query to execute to return all results for the where statement</returns>
        internal static SQLiteParameter[] BuildStringFromQuery (string baseQuery, Query query, StringBuilder outputString)
        {
            List<SQLiteParameter> queryParams = new List<SQLiteParameter> ();
            // Text is appended to whatever outputString already holds. The WHERE and ORDER BY
            // parts follow baseQuery directly, each with its own leading space.
            outputString.Append (baseQuery);

            if (query.Criteria.Count > 0)
            {
                outputString.Append (" WHERE");
                foreach (QueryModel.Criterion criteria in query.Criteria)
                {
                    // Append the operator and plug in a location for the parameter name
                    if (criteria.Operator != CriteriaOperator.IsNull && criteria.Operator != CriteriaOperator.IsNotNull)
                    {
                        // The property name becomes the column text. The parameter name is the
                        // property name followed by the parameter index, so two criteria on the
                        // same property get separate names. For example,
                        // "Size > @Size_0 AND Size < @Size_1".
                        outputString.AppendFormat (" {0} {1} @{0}_{2} AND",
                                                   criteria.PropertyName,
                                                   GetOperatorForOperatorType (criteria.Operator),
                                                   queryParams.Count);


                        // Add a parameter
                        SQLiteParameter param = new SQLiteParameter (string.Format ("@{0}_{1}", criteria.PropertyName, queryParams.Count))
                        {
                            Value = criteria.Value
                        };

                        // Here criteria.Value is never null, because GetType on a null value
                        // throws NullReferenceException. The IS NULL and IS NOT NULL operators
                        // take the other branch and never reach this line.
                        Type criteriaPropType = param.Value.GetType ();
                        // Convertible types supported by SQLite:
                        // MSDN Referance: http://msdn.microsoft.com/en-us/library/system.data.dbtype(v=VS.100).aspx
                        if (criteriaPropType == typeof (string))
                            param.DbType = DbType.String;
                        else if (criteriaPropType == typeof (DateTime))
                            param.DbType = DbType.DateTime;
                        else if (criteriaPropType == typeof (Int32))
                            param.DbType = DbType.Int32;
                        else if (criteriaPropType == typeof (UInt32))
                            param.DbType = DbType.UInt32;
                        else if (criteriaPropType == typeof (Int64))
                            param.DbType = DbType.Int64;
                        else if (criteriaPropType == typeof (UInt64))
                            param.DbType = DbType.UInt64;
                        else if (criteriaPropType == typeof (Int16))
                            param.DbType = DbType.Int16;
                        else if (criteriaPropType == typeof (UInt16))
                            param.DbType = DbType.UInt16;
                        else if (criteriaPropType == typeof (Boolean))
                            param.DbType = DbType.Boolean;
                        else
                            param.DbType = DbType.String;

                        queryParams.Add (param);
                    }
                    else
                    {
                        // NULL just needs the operator and no value. Append just the operator
                        outputString.AppendFormat (" {0} {1} AND",
                            criteria.PropertyName,
                            GetOperatorForOperatorType(criteria.Operator));
                    }
                }
                // Strip off the final " AND" left behind from iteration
                outputString.Remove(outputString.Length - 4, 4);
            }

            // Append order clauses, if any:
            if (query.OrderClauses.Count > 0)
            {
                outputString.Append (" ORDER BY");
                foreach (OrderClause orderClause in query.OrderClauses)
                {
                    // Any value other than Ascending, including values not defined in the enum,
                    // sorts DESC.
                    outputString.AppendFormat (" {0} {1},",
                        orderClause.PropertyName,
                        orderClause.Criterion == OrderClause.OrderClauseCriteria.Ascending ? "ASC" : "DESC");
                }
                // Clean up last character (,)
                outputString.Remove(outputString.Length - 1, 1);
            }

            // Holds one parameter per criterion that has a value and none for null checks. The
            // array is empty when there are no criteria or only null checks.
            return queryParams.ToArray();
        }
    }
}
