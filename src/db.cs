/*
 * Builds, without opening, a MySQL connection from the "db" connection string.
 */
using System.Configuration;
using MySql.Data.MySqlClient;

namespace FileSearcher
{
    public class db
    {
        public MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["db"].ConnectionString);
    }
}
