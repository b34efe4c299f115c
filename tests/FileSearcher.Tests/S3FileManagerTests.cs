using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using Amazon.S3;
using Amazon.S3.Model;
using Xunit;

namespace FileSearcher.Tests
{
    public class S3FileManagerTests
    {
        /// <summary>
        /// GetFile, DeleteFile, CopyFile, ShareFile and MakeUrl take no key yet act on this one, as
        /// the tests that first put an object here show.
        /// </summary>
        private const string Key = "s3_key";
        private static readonly string ServiceUrl = ConfigurationManager.AppSettings["S3ServiceURL"];

        public S3FileManagerTests()
        {
            Start();
            S3FileManager.Main_new();
        }

        // Signs in as the start does, on an S3 stand-in emptied of every bucket.
        internal static void Start()
        {
            S3FileManager.AWSAccessKey = ConfigurationManager.AppSettings["AWSAccessKey"];
            S3FileManager.AWSSecretKey = ConfigurationManager.AppSettings["AWSSecretKey"];
            using (WebClient web = new WebClient())
            {
                // UploadString sends this as a POST with an empty body; the reset drops the bucket
                // as well, so Main_new must follow before Put works.
                web.UploadString(ServiceUrl + "/moto-api/reset", "");
            }
        }

        internal static void Put(string key, string body)
        {
            using (AmazonS3 client = S3FileManager.GetS3Client())
            {
                client.PutObject(new PutObjectRequest().WithBucketName(S3FileManager.BUCKET_NAME).WithKey(key).WithContentBody(body));
            }
        }

        private static string Read(string key)
        {
            // A missing key makes GetObject throw the stub's AmazonS3Exception, which the delete
            // test relies on.
            using (AmazonS3 client = S3FileManager.GetS3Client())
            using (GetObjectResponse response = client.GetObject(new GetObjectRequest().WithBucketName(S3FileManager.BUCKET_NAME).WithKey(key)))
            using (StreamReader reader = new StreamReader(response.ResponseStream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void MainNewCreatesMissingBucketOnlyOnce()
        {
            // Calling Start again undoes the constructor's Main_new, so the first call below finds
            // no bucket and must create it.
            Start();
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Capturing console output shows which branch Main_new took; the finally restores the
            // real writer so later tests still print.
            Console.SetOut(output);
            try
            {
                S3FileManager.Main_new();
                Assert.Contains("Created S3 bucket", output.ToString());
                output.GetStringBuilder().Clear();
                S3FileManager.Main_new();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Bucket found will not create it.", output.ToString());
            Assert.DoesNotContain("Created", output.ToString());
            Assert.Contains(S3FileManager.GetS3Client().ListBuckets().Buckets, bucket => bucket.BucketName == S3FileManager.BUCKET_NAME);
        }

        [Fact]
        public void UploadFileStoresTheFileUnderItsName()
        {
            File.WriteAllText("upload.txt", "uploaded bytes");

            S3FileManager.UploadFile("upload.txt");

            Assert.Equal("uploaded bytes", Read("upload.txt"));
        }

        [Fact]
        public void ReadfilesListsEveryObjectAsARow()
        {
            Put("a.txt", "abc");

            ListView rows = S3FileManager.readfiles();

            ListViewItem row = Assert.Single(rows.Items.Cast<ListViewItem>());
            Assert.Equal("a.txt", row.SubItems[0].Text);
            Assert.Equal("3", row.SubItems[1].Text);
            // The ETag of a single-part upload is the quoted MD5 hex of the body, here of abc,
            // whose 3 bytes give the size above.
            Assert.Equal("\"900150983cd24fb0d6963f7d28e17f72\"", row.SubItems[2].Text);
            Assert.False(string.IsNullOrEmpty(row.SubItems[3].Text));
            // Five minutes either way absorbs clock differences between the test host and the
            // server.
            Assert.InRange(DateTime.Parse(row.SubItems[4].Text), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
            Assert.Equal("Zip", row.SubItems[5].Text);
        }

        [Fact]
        public void GetFileReturnsTheObjectOrNullWhenMissing()
        {
            // Before any Put the key is missing, and GetFile returns null instead of throwing.
            Assert.Null(S3FileManager.GetFile(S3FileManager.GetS3Client()));
            Put(Key, "file body");

            MemoryStream file = S3FileManager.GetFile(S3FileManager.GetS3Client());

            Assert.Equal("file body", new StreamReader(file).ReadToEnd());
        }

        [Fact]
        public void DeleteFileRemovesTheObject()
        {
            Put(Key, "file body");

            S3FileManager.DeleteFile(S3FileManager.GetS3Client());

            Assert.Throws<AmazonS3Exception>(() => Read(Key));
        }

        [Fact]
        public void CopyFileMakesANamedCopy()
        {
            Put(Key, "file body");

            S3FileManager.CopyFile(S3FileManager.GetS3Client());

            Assert.Equal("file body", Read("Copy of " + Key));
            Assert.Equal("file body", Read(Key));
        }

        [Fact]
        public void ShareFileGrantsReadToAllUsers()
        {
            Put(Key, "file body");

            S3FileManager.ShareFile(S3FileManager.GetS3Client());

            XDocument acl;
            using (WebClient web = new WebClient())
            {
                // Fetched with an unsigned path-style GET on the ?acl subresource, apart from the
                // client.
                acl = XDocument.Parse(web.DownloadString(ServiceUrl + "/" + S3FileManager.BUCKET_NAME + "/" + Key + "?acl"));
            }
            // A grant counts only if its grantee URI names the AllUsers group and its last child,
            // the permission, is READ.
            Assert.Contains(acl.Descendants().Where(element => element.Name.LocalName == "Grant"),
                grant => grant.Value.Contains("/global/AllUsers") && grant.Elements().Last().Value == "READ");
        }

        [Fact]
        public void MakeUrlGivesALinkThatReadsTheObject()
        {
            Put(Key, "file body");

            string url = S3FileManager.MakeUrl(S3FileManager.GetS3Client());

            // With path-style addressing the bucket sits in the path, so the link starts with the
            // service URL itself.
            Assert.StartsWith(ServiceUrl + "/", url);
            using (WebClient web = new WebClient())
            {
                // Read with no credentials, so success means the query-string signature was
                // accepted.
                Assert.Equal("file body", web.DownloadString(url));
            }
        }

        [Fact]
        public void CreateFolderPutsTheFolderKey()
        {
            S3FileManager.CreateFolder("photos", S3FileManager.BUCKET_NAME);

            Assert.Equal("", Read("photos/"));
        }

        [Fact]
        public void ExistenceChecksAnswerFalseForMissingKeysAndBuckets()
        {
            Put("docs/a.txt", "abc");

            Assert.True(S3FileManager.DoesFolderExist("docs", S3FileManager.BUCKET_NAME));
            // doc is a prefix of docs/a.txt yet gives false, so the folder check needs the whole
            // folder name.
            Assert.False(S3FileManager.DoesFolderExist("doc", S3FileManager.BUCKET_NAME));
            // A missing bucket gives false rather than an exception, as it does for DoesFileExist
            // below.
            Assert.False(S3FileManager.DoesFolderExist("docs", "no-such-bucket"));
            Assert.True(S3FileManager.DoesFileExist("docs/a.txt", S3FileManager.BUCKET_NAME));
            Assert.False(S3FileManager.DoesFileExist("b.txt", S3FileManager.BUCKET_NAME));
            // File checks need the exact key; the prefix docs/a does not count.
            Assert.False(S3FileManager.DoesFileExist("docs/a", S3FileManager.BUCKET_NAME));
            Assert.False(S3FileManager.DoesFileExist("docs/a.txt", "no-such-bucket"));
        }

        [Fact]
        public void SampleObjectsAreCreated()
        {
            AmazonS3 client = S3FileManager.GetS3Client();

            S3FileManager.CreateNewFile(client);
            S3FileManager.CreateNewFolder(client);
            S3FileManager.CreateNewFileInFolder(client);

            Assert.Equal("This is body of S3 object.", Read("Demo Create File.txt"));
            Assert.Equal("", Read("jdoe/"));
            Assert.Equal("This is body of S3 object.", Read("Demo Create Folder/Demo Create File.txt"));
        }
    }
}
