// Stand-in for System.Data.OleDb.OleDbCommand on the Jet 4.0 provider (see JetEngine.cs). Text commands run as given
// ("?" placeholders bound by position); CommandType.StoredProcedure runs the saved query of that name, binding the
// parameters by position to the names the query declares. Too few values fail the call as Jet does.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal sealed class OleDbCommand : IDisposable
    {
        private readonly OleDbParameterCollection m_parameters = new OleDbParameterCollection();

        public OleDbCommand()
        {
            CommandType = CommandType.Text;
        }

        public OleDbConnection Connection { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }

        public OleDbParameterCollection Parameters
        {
            get { return m_parameters; }
        }

        public OleDbDataReader ExecuteReader()
        {
            SqliteCommand command = Prepare("ExecuteReader");
            try
            {
                return new OleDbDataReader(command, command.ExecuteReader());
            }
            catch
            {
                command.Dispose();
                throw;
            }
        }

        public int ExecuteNonQuery()
        {
            if (CommandType == CommandType.Text && Connection != null && Connection.Sqlite != null && CommandText != null
                && JetEngine.TryCreateProcedure(Connection.Sqlite, CommandText))
                return 0;

            using (SqliteCommand command = Prepare("ExecuteNonQuery"))
                return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike OleDb, which releases the command.
        /// </summary>
        public void Dispose() { }

        private SqliteCommand Prepare(string strMethod)
        {
            if (Connection == null || Connection.Sqlite == null)
                throw new InvalidOperationException(string.Format("{0} requires an open and available Connection. The connection's current state is closed.", strMethod));
            if (string.IsNullOrEmpty(CommandText))
                throw new InvalidOperationException(string.Format("{0}: CommandText property has not been initialized", strMethod));

            SqliteCommand command = Connection.Sqlite.CreateCommand();
            try
            {
                if (CommandType == CommandType.StoredProcedure)
                {
                    string[] aNames;
                    string strBody;
                    JetEngine.GetProcedure(Connection.Sqlite, CommandText, out aNames, out strBody);
                    if (m_parameters.Count < aNames.Length)
                        throw new JetException("No value given for one or more required parameters.");
                    command.CommandText = strBody;
                    for (int i = 0; i < aNames.Length; i++)
                        command.Parameters.AddWithValue(aNames[i], JetEngine.ToDbValue(m_parameters[i]));
                }
                else
                {
                    int nCount;
                    command.CommandText = JetEngine.NumberPlaceholders(CommandText, out nCount);
                    if (m_parameters.Count < nCount)
                        throw new JetException("No value given for one or more required parameters.");
                    for (int i = 0; i < nCount; i++)
                        command.Parameters.AddWithValue("@__p" + (i + 1), JetEngine.ToDbValue(m_parameters[i]));
                }
            }
            catch
            {
                command.Dispose();
                throw;
            }
            return command;
        }
    }
}
