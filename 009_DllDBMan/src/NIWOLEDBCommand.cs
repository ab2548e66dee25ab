/*
 * Wraps an OleDbCommand bound to the OleDbConnection of a NIWOLEDBConnection. It exposes the
 * command text, type and parameters, plus execute and dispose calls that report status as an int
 * or RET_TYPE.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

using CommonLib;
using CommonLib.Control;

namespace DllDBMan
{
    class NIWOLEDBCommand
    {
        private readonly OleDbCommand m_OleDbCommand;

        /// <summary>
        /// The command shares the wrapper's connection object, so that connection has to be opened
        /// before any execute call. Text is the default command type.
        /// </summary>
        public NIWOLEDBCommand(NIWOLEDBConnection oleDbConnection, CommandType cmdType = CommandType.Text)
        {
            this.m_OleDbCommand = new OleDbCommand();
            this.m_OleDbCommand.Connection = oleDbConnection.Connection;
            this.m_OleDbCommand.CommandType = cmdType;
        }

        public string CommandText { set { this.m_OleDbCommand.CommandText = value; } }
        public CommandType CommandType { set { this.m_OleDbCommand.CommandType = value; } }
        public OleDbParameterCollection Parameters { get { return this.m_OleDbCommand.Parameters; } }

        public OleDbDataReader ExecuteReader()
        {
            if (null == this.m_OleDbCommand) return null;
            return this.m_OleDbCommand.ExecuteReader();
        }

        public int ExecuteNonQuery()
        {
            if (null == this.m_OleDbCommand) return -1;
            return this.m_OleDbCommand.ExecuteNonQuery();
        }
        /// <summary>
        /// The given text stays set on the command after the call, so a later ExecuteNonQuery with
        /// no new text runs it again.
        /// </summary>
        public int CommandTextExecuteNonQuery(string cmdText)
        {
            if (null == this.m_OleDbCommand) return -1;

            this.m_OleDbCommand.CommandText = cmdText;

            return this.m_OleDbCommand.ExecuteNonQuery();
        }
        /// <summary>
        /// Disposes only the command. Closing the shared connection is left to its own wrapper.
        /// </summary>
        public RET_TYPE Dispose()
        {
            if (null == this.m_OleDbCommand) return RET_TYPE.RET_FAIL;
            this.m_OleDbCommand.Dispose();
            return RET_TYPE.RET_SUCCESS;
        }
    }
}
