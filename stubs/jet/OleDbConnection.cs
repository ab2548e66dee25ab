// Stand-in for System.Data.OleDb.OleDbConnection with the Jet 4.0 provider (see JetEngine.cs): opens the .mdb file
// named by "data source" as an SQLite database. Like Jet, it fails on a file that does not exist.
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    internal sealed class OleDbConnection : IDisposable
    {
        private string m_strConnectionString = "";
        private SqliteConnection m_sqlite;

        public OleDbConnection() { }

        public string ConnectionString
        {
            get { return m_strConnectionString; }
            set
            {
                if (m_sqlite != null)
                    throw new InvalidOperationException("Not allowed to change the 'ConnectionString' property. The connection's current state is open.");
                m_strConnectionString = value ?? "";
            }
        }

        public string DataSource
        {
            get
            {
                string strSource;
                JetEngine.ParseConnectionString(m_strConnectionString).TryGetValue("Data Source", out strSource);
                return strSource ?? "";
            }
        }

        internal SqliteConnection Sqlite
        {
            get { return m_sqlite; }
        }

        public void Open()
        {
            if (m_sqlite != null)
                throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");

            string strPath = JetEngine.GetDataSource(m_strConnectionString, true);
            if (!IO.File.Exists(strPath))
                throw new JetException(string.Format("Could not find file '{0}'.", strPath));

            m_sqlite = JetEngine.OpenFile(strPath);
        }

        public void Close()
        {
            if (m_sqlite != null)
            {
                m_sqlite.Dispose();
                m_sqlite = null;
            }
        }

        /// <summary>Closes the connection and clears the connection string; the object may be given a new one.</summary>
        public void Dispose()
        {
            Close();
            m_strConnectionString = "";
        }
    }
}
