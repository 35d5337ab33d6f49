/*
 * Wraps one SqlConnection built from the "DBConnectionString" configuration entry, which is read
 * when the object is created, plus one shared SqlCommand. Connection and Connect return the same
 * connection object. OpenConnection and CloseConnection act on it and report the state they set
 * rather than reading it back.
 */
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace IXRARIO.DAL.Gateway
{
    public class DBConnector
    {
        private SqlConnection connection;
        private string connectionString = ConfigurationManager.ConnectionStrings["DBConnectionString"].ToString();

        private SqlCommand command = new SqlCommand();

        public DBConnector()
        {
            connection = new SqlConnection(connectionString);
        }
        public SqlConnection Connection
        {
            get { return connection; }
        }

        public SqlDataReader DataReader { get; set; }

        public SqlCommand Command
        {
            // The shared command is re-attached to the connection on every read, so callers share
            // one command object and its previous text and parameters.
            get { command.Connection = connection; return command; }
        }

        public SqlConnection Connect
        {
            get { return connection; }
        }

        public ConnectionState OpenConnection()
        {
            Connect.Open();
            // The returned value is a constant. If Open throws, the exception reaches the caller
            // and nothing is returned.
            return ConnectionState.Open;
        }
        public ConnectionState CloseConnection()
        {
            Connect.Close();
            return ConnectionState.Closed;
        }
    }

}
