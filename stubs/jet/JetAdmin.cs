// Stand-ins for the Jet companion libraries ADOX (Catalog.Create makes a new, empty .mdb) and JRO
// (JetEngine.CompactDatabase writes a compacted copy of a database to a new file), on the SQLite files of the Jet
// stand-in (see JetEngine.cs).
using System.Data.OleDb;

namespace ADOX
{
    internal class Catalog
    {
        public void Create(string ConnectString)
        {
            string strPath = JetEngine.GetDataSource(ConnectString, true);
            if (System.IO.File.Exists(strPath))
                throw new JetException("Database already exists.");
            JetEngine.OpenFile(strPath).Dispose();
        }
    }
}

namespace JRO
{
    internal class JetEngine
    {
        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            string strSource = System.Data.OleDb.JetEngine.GetDataSource(SourceConnection, true);
            string strDest = System.Data.OleDb.JetEngine.GetDataSource(Destconnection, true);
            if (!System.IO.File.Exists(strSource))
                throw new JetException(string.Format("Could not find file '{0}'.", strSource));
            if (System.IO.File.Exists(strDest))
                throw new JetException("Database already exists.");

            using (var sqlite = System.Data.OleDb.JetEngine.OpenFile(strSource))
            using (var cmd = sqlite.CreateCommand())
            {
                cmd.CommandText = "VACUUM INTO @dest";
                cmd.Parameters.AddWithValue("@dest", strDest);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
