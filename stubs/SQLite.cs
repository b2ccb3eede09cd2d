// Stand-in for Finisar.SQLite, the old ADO.NET SQLite provider that no registry serves. It hands
// every call on to Mono.Data.Sqlite. The phone path in "Data Source" (\SC.sqlite) is given to
// SQLite with forward slashes; the other connection settings are the phone provider's own.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Finisar.SQLite
{
    /// <summary>
    /// Unlike Finisar's connection, which is an IDbConnection and so IDisposable, this class has no
    /// Dispose and cannot sit in a using block.
    /// </summary>
    public class SQLiteConnection
    {
        private readonly SqliteConnection connection;

        public SQLiteConnection(string connectionString)
        {
            DbConnectionStringBuilder settings = new DbConnectionStringBuilder();
            settings.ConnectionString = connectionString;
            string file = settings["Data Source"].ToString().Replace('\\', '/');
            connection = new SqliteConnection("Data Source=" + file + ";Version=3");
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(connection.CreateCommand());
        }
    }

    public class SQLiteCommand : DbCommand
    {
        private readonly SqliteCommand command;

        internal SQLiteCommand(SqliteCommand command)
        {
            this.command = command;
        }

        public new SQLiteDataReader ExecuteReader()
        {
            return new SQLiteDataReader(command.ExecuteReader());
        }

        public override string CommandText { get { return command.CommandText; } set { command.CommandText = value; } }
        public override int CommandTimeout { get { return command.CommandTimeout; } set { command.CommandTimeout = value; } }
        public override CommandType CommandType { get { return command.CommandType; } set { command.CommandType = value; } }
        public override bool DesignTimeVisible { get { return command.DesignTimeVisible; } set { command.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return command.UpdatedRowSource; } set { command.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection { get { return command.Connection; } set { command.Connection = (SqliteConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return command.Parameters; } }
        protected override DbTransaction DbTransaction { get { return command.Transaction; } set { command.Transaction = (SqliteTransaction)value; } }
        public override void Cancel() { command.Cancel(); }
        public override int ExecuteNonQuery() { return command.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return command.ExecuteScalar(); }
        public override void Prepare() { command.Prepare(); }
        protected override DbParameter CreateDbParameter() { return command.CreateParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return command.ExecuteReader(behavior); }
    }

    /// <summary>
    /// Only the name indexer, Read and Close exist here; Finisar's reader also has the other
    /// IDataReader members.
    /// </summary>
    public class SQLiteDataReader
    {
        private readonly SqliteDataReader reader;

        internal SQLiteDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public object this[string name]
        {
            get { return reader[name]; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public void Close()
        {
            reader.Close();
        }
    }
}
