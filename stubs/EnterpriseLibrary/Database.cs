// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data, which no registry serves: only the members that the DL
// calls. CreateDatabase reads connectionStrings[name] and gets its provider (providerName) from DbProviderFactories.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// Unlike Enterprise Library, where Database is abstract and a constructor taking a connection
    /// string and DbProviderFactory belongs to GenericDatabase, this stub's Database is a concrete
    /// class that any caller can construct.
    /// </summary>
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            return new Database(settings.ConnectionString, DbProviderFactories.GetFactory(settings.ProviderName));
        }
    }

    public class Database
    {
        private readonly string _connectionString;
        private readonly DbProviderFactory _factory;

        public Database(string connectionString, DbProviderFactory factory)
        {
            _connectionString = connectionString;
            _factory = factory;
        }

        /// <summary>
        /// A null or empty procedure name passes through unchecked here, whereas Enterprise
        /// Library's GetStoredProcCommand refuses it with an ArgumentException.
        /// </summary>
        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            DbCommand command = _factory.CreateCommand();
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = storedProcedureName;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// The connection closes with the reader.
        /// </summary>
        public IDataReader ExecuteReader(DbCommand command)
        {
            Open(command);
            try
            {
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                command.Connection.Dispose();
                throw;
            }
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            DataSet dataSet = new DataSet();
            using (DbDataAdapter adapter = _factory.CreateDataAdapter())
            using (Open(command))
            {
                adapter.SelectCommand = command;
                adapter.Fill(dataSet);
            }
            return dataSet;
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            using (Open(command))
                return command.ExecuteNonQuery();
        }

        private DbConnection Open(DbCommand command)
        {
            command.Connection = _factory.CreateConnection();
            command.Connection.ConnectionString = _connectionString;
            command.Connection.Open();
            return command.Connection;
        }
    }
}
