/*
 * Saves an image file's bytes into the companyinfo table and later loads them back. upload_logo
 * reads the whole file into memory and stores the bytes, the fixed name "logo" and the byte count.
 * get_logo sizes its buffer from the stored count, writes the bytes to a file named by logo_name,
 * and decodes them into a bitmap on S3FileManager.
 */
using System.Linq;
using System.Text;
using System.IO;
using MySql.Data.MySqlClient;

namespace FileSearcher
{
    public class logo
    {
       /// <summary>
       /// Both methods open and close this one shared connection.
       /// </summary>
       private static db Dbclass = new db();

        public static void upload_logo(string path)
        {
            string name="logo";
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            int size = (int)fs.Length;

            byte[] rawData = new byte[size];
            fs.Read(rawData, 0, size);
            MySqlCommand cmd = new MySqlCommand();
            try
            {
                // With no WHERE clause, every row of companyinfo gets the same logo.
                string updatequery = "update companyinfo set logo=@file,logo_name=@name,logo_size=@size";
                cmd.Connection = Dbclass.connection;
                cmd.Connection.Open();
                cmd.CommandText = updatequery;
                cmd.Parameters.AddWithValue("@file", rawData);
                cmd.Parameters.AddWithValue("@size", size);
                cmd.Parameters.AddWithValue("@name", name);
                cmd.ExecuteNonQuery();
            }
            finally
            {
                fs.Close();
                cmd.Connection.Close();
            }

        }

        public static void get_logo()
        {
            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = Dbclass.connection;
            cmd.Connection.Open();
            cmd.CommandText = "select * from companyinfo";
            MySqlDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                try
                {
                    // The stored logo_size decides how many bytes are copied, so a stored size of
                    // 2048 fills a 2048-byte buffer.
                    int size = reader.GetInt32(reader.GetOrdinal("logo_size"));
                    string name = reader.GetString(reader.GetOrdinal("logo_name"));
                    byte[] rawData = new byte[size];
                    reader.GetBytes(reader.GetOrdinal("logo"), 0, rawData, 0, size);
                    FileStream fs = new FileStream(name, FileMode.Create, FileAccess.Write);
                    fs.Write(rawData, 0, size);
                    fs.Close();
                    // If anything in this block throws, the empty catch discards the error, and
                    // the connection is still closed below.
                    S3FileManager.logo = new System.Drawing.Bitmap(new MemoryStream(rawData));
                }
                catch { }
                cmd.Connection.Close();
            }
            else
            {
                reader.Close();
                cmd.Connection.Close();
            }
        }
    }
}
