/*
 * Owns one OleDbConnection for its whole life and lends it to NIWOLEDBCommand. Open, close and
 * dispose calls report RET_TYPE status, and the connection string must be set before Open.
 */
using System.Data.Common;
using System.Data.OleDb;

using CommonLib;
using CommonLib.Control;

namespace DllDBMan
{
    class NIWOLEDBConnection
    {
        private readonly OleDbConnection m_OleDbConnection;

        public NIWOLEDBConnection()
        {
            this.m_OleDbConnection = new OleDbConnection();
        }

        public OleDbConnection Connection
        {
            get { return this.m_OleDbConnection; }
        }

        /// <summary>
        /// Must be set before Open, because the provider and data source are read from it.
        /// </summary>
        public string ConnectionString
        {
            get { return this.m_OleDbConnection.ConnectionString; }
            set { this.m_OleDbConnection.ConnectionString = value; }
        }

        /// <summary>
        /// Gives the data source named in the connection string.
        /// </summary>
        public string DataSource
        {
            get
            {
                if (null == this.m_OleDbConnection) return "";
                return this.m_OleDbConnection.DataSource;
            }
        }

        public RET_TYPE Open()
        {
            if (null == this.m_OleDbConnection) return RET_TYPE.RET_FAIL;
            this.m_OleDbConnection.Open();
            return RET_TYPE.RET_SUCCESS;
        }
        /// <summary>
        /// After Close the connection can be opened again with Open, while Dispose ends its use.
        /// </summary>
        public RET_TYPE Close()
        {
            if (null == this.m_OleDbConnection) return RET_TYPE.RET_FAIL;
            this.m_OleDbConnection.Close();
            return RET_TYPE.RET_SUCCESS;
        }
        public RET_TYPE Dispose()
        {
            if (null == this.m_OleDbConnection) return RET_TYPE.RET_FAIL;
            this.m_OleDbConnection.Dispose();
            return RET_TYPE.RET_SUCCESS;
        }
    }
}
