/*
 * Tests the logo round trip between a local PNG, the companyinfo table in MySQL and the static
 * S3FileManager.logo image. Each test calls ClearLogo first so that stored columns and the shared
 * static field cannot leak between tests. It then builds a PNG with MakeImage, runs
 * logo.upload_logo or logo.get_logo, and checks the row, the written file and the loaded image
 * through Query.
 */
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MySql.Data.MySqlClient;
using Xunit;

namespace FileSearcher.Tests
{
    public class LogoTests
    {
        // Writes a small PNG made here and returns its path.
        internal static string MakeImage(int width, int height)
        {
            // Every call reuses this one temp path, so a later image overwrites the earlier one.
            string path = Path.Combine(Path.GetTempPath(), "filesearcher-logo.png");
            using (Bitmap image = new Bitmap(width, height))
            {
                // SetPixel at (0, 0) needs a width and height of at least 1.
                image.SetPixel(0, 0, Color.Red);
                image.Save(path, ImageFormat.Png);
            }
            return path;
        }

        internal static void ClearLogo()
        {
            // This nulls the logo columns without deleting any row, and the callback ignores the
            // reader because an update returns no row.
            Query("update companyinfo set logo=NULL, logo_name=NULL, logo_size=NULL", reader => 0);
            S3FileManager.logo = null;
        }

        private static T Query<T>(string sql, System.Func<MySqlDataReader, T> read)
        {
            using (MySqlConnection connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["db"].ConnectionString))
            {
                connection.Open();
                using (MySqlDataReader reader = new MySqlCommand(sql, connection).ExecuteReader())
                {
                    // The result of Read is unchecked, so the callback may read columns only when
                    // the query yields a row.
                    reader.Read();
                    return read(reader);
                }
            }
        }

        [Fact]
        public void UploadLogoStoresTheFileUnderTheNameLogo()
        {
            ClearLogo();
            string path = MakeImage(3, 2);

            logo.upload_logo(path);

            Assert.Equal(1, Query("select count(*) from companyinfo", reader => reader.GetInt32(0)));
            Query("select logo, logo_name, logo_size from companyinfo", reader =>
            {
                Assert.Equal(File.ReadAllBytes(path), (byte[])reader["logo"]);
                Assert.Equal("logo", reader.GetString(1));
                // The stored size must equal the PNG's byte length, not its 3 by 2 pixel size.
                Assert.Equal(new FileInfo(path).Length, reader.GetInt32(2));
                return 0;
            });
        }

        [Fact]
        public void GetLogoWritesTheFileAndLoadsTheImage()
        {
            ClearLogo();
            string path = MakeImage(3, 2);
            logo.upload_logo(path);

            logo.get_logo();

            Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes("logo"));
            Assert.Equal(new Size(3, 2), S3FileManager.logo.Size);
        }

        [Fact]
        public void GetLogoWithoutAStoredLogoSetsNone()
        {
            ClearLogo();

            logo.get_logo();

            Assert.Null(S3FileManager.logo);
        }
    }
}
