/*
 * Provides list-view sorting, salted password hashing and a set of S3 storage helpers.
 * ImageTextComparer orders ListViewItems by image index and hands ties to
 * NumberCaseInsensitiveComparer, which compares all-digit texts by numeric value.
 * Joomla15PasswordHash stores a password as a lowercase hex MD5 digest of password plus salt,
 * joined as "hash:salt", and Check recomputes that digest to verify. S3FileManager keeps its
 * credentials and bucket name in static members; AWSAccessKey and AWSSecretKey must be set before
 * any method calls GetS3Client, and most helpers build a fresh client on each call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Imaging;
using MySql.Data.MySqlClient;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Data.Odbc;
using System.Net;
using System.Security.Cryptography;
using Ionic.Zip;
using System.IO;

namespace FileSearcher
{
    /// <summary>
    /// Sorts by Image index and by text in the subitem specified by the column
    /// number set when the class is instantiated.
    /// </summary>
    /// 
    public class ImageTextComparer : System.Collections.IComparer
    {

        /// <summary>
        /// Typed as NumberCaseInsensitiveComparer rather than IComparer so that the hiding Compare
        /// with numeric handling is the one called below.
        /// </summary>
        private NumberCaseInsensitiveComparer ObjectCompare;

        // Defines the constructor with no arguments.
        public ImageTextComparer()
        {
            ObjectCompare = new NumberCaseInsensitiveComparer();
        }

        // Defines the Compare method.
        public int Compare(Object x, Object y)
        {
            int xImageIndex, yImageIndex;

            ListViewItem xItem;
            ListViewItem yItem;




            // Both arguments must be ListViewItems; any other type makes the cast throw
            // InvalidCastException.
            xItem = (ListViewItem)x;
            xImageIndex = xItem.ImageIndex;

            yItem = (ListViewItem)y;
            yImageIndex = yItem.ImageIndex;

            // Compare the image indexes.
            if (xImageIndex < yImageIndex)
            {
                // Lower image indexes sort first, so items with no image (index -1) come before
                // items with images.
                return -1;
            }
            else if (xImageIndex == yImageIndex)
            {
                // If the icons are the same, compare the item text.
                return
                    ObjectCompare.Compare(xItem.Text, yItem.Text);

            }
            else
            {
                return 1;
            }

        }
    }
    /// <summary>
    /// Hides rather than overrides Compare, so the numeric rule applies only when called through a
    /// NumberCaseInsensitiveComparer reference; a call through IComparer or CaseInsensitiveComparer
    /// reaches the plain base comparison.
    /// </summary>
    public class NumberCaseInsensitiveComparer : CaseInsensitiveComparer
    {
        public NumberCaseInsensitiveComparer()
            : base()
        {
        }

        public new int Compare(object x, object y)
        {
            // Numeric ordering applies only when both values are digit-only strings; a number
            // paired with other text falls back to case-insensitive string comparison.
            if (x is string && IsWholeNumber((string)x) &&
                y is string && IsWholeNumber((string)y))
            {
                // Parsing as BigInteger avoids overflow on long digit runs and orders "9" before
                // "10", which a text comparison would reverse.
                return base.Compare(System.Numerics.BigInteger.Parse((string)x), System.Numerics.BigInteger.Parse((string)y));
            }
            else
            {
                return base.Compare(x, y);
            }
        }

        private bool IsWholeNumber(String strNumber)
        {
            // Matches any character that is not an ASCII digit, so signs, spaces and decimal
            // points all disqualify a string.
            Regex objNotWholePattern = new Regex("[^0-9]");
            // An empty string is rejected explicitly, since the pattern finds no non-digit in it.
            return strNumber.Length > 0 && !objNotWholePattern.IsMatch(strNumber);
        }
    }
    
    
    
    public class Joomla15PasswordHash
    {

        public static bool Check(string localpassword, string passwordInDb)
        {
            // A null candidate password is rejected, while an empty one is hashed normally.
            if (localpassword == null)
            {
                throw new ArgumentException();
            }
            if (String.IsNullOrEmpty(passwordInDb))
            {
                throw new ArgumentException();
            }


            // Splits on the first colon only, dropping empty pieces, so "abc:xyz" gives the hash
            // "abc" and the salt "xyz".
            string[] parts = passwordInDb.Split(":".ToCharArray(), 2, StringSplitOptions.RemoveEmptyEntries);

            string hash;

            if (parts.Length == 2)
            {
                hash = parts[0];
                string salt = parts[1];
                // The stored hash is compared exactly, so it must be lowercase hex to match the
                // output of CreateMd5Hash.
                return FixedTimeEquals(CreateMd5Hash(localpassword + salt), hash);
            }
            else
            {
                // A value without a usable salt part is treated as a bare unsalted digest; a value
                // ending in a colon also lands here and is compared whole.
                hash = passwordInDb;
                return FixedTimeEquals(CreateMd5Hash(localpassword), hash);
            }
        }

        private static bool FixedTimeEquals(string a, string b)
        {
            // Seeding with the length XOR makes strings of different lengths unequal even when the
            // shorter one is a prefix of the longer.
            int diff = a.Length ^ b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                // Differences are OR-ed together without breaking early, so the loop always visits
                // every position of the shorter string.
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }


        /// <summary>
        /// Produces a new 32-character salt on every call, so hashing the same password twice gives
        /// different stored values, and Check needs the salt after the colon to verify.
        /// </summary>
        public static String Create(String passwd)
        {
            RNGCryptoServiceProvider rn = new RNGCryptoServiceProvider();
            byte[] randomByte = new byte[1];
            StringBuilder sb = new StringBuilder();

            int thisNum;
            string thisVal;
            // 62 characters: ten digits plus 26 lowercase and 26 uppercase letters.
            string validChars = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

            for (int i = 0; i < 32; i++)
            {
                do
                {
                    rn.GetBytes(randomByte);
                } while (randomByte[0] >= 248);
                // For example, the byte 70 gives 70 % 62 = 8, the ninth character.
                thisNum = randomByte[0] % validChars.Length;
                thisVal = validChars.Substring(thisNum, 1);
                sb.Append(thisVal);
            }

            String salt = sb.ToString();

            return CreateMd5Hash(passwd + salt) + ":" + salt;

        }

        private static string CreateMd5Hash(string data)
        {


            // Keeps only the low 8 bits of each char, so characters up to U+00FF hash as single
            // bytes and higher characters lose their upper byte.
            byte[] bytes = new byte[data.Length];

            for (int i = 0; i < data.Length; i++)
            {
                bytes[i] = (byte)(data[i] & 0xff);
            }

            byte[] hashBytes;

            try
            {
                System.Security.Cryptography.MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                hashBytes = md5.ComputeHash(bytes);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new ApplicationException("A security encryption error occured.", ex);
            }



            StringBuilder sb = new StringBuilder(32);

            foreach (byte b in hashBytes)
            {
                // Each byte becomes one or two lowercase hex digits; a single digit is padded with
                // a leading zero, so 0x0A becomes "0a" and the digest is always 32 characters.
                string x = (b & 0xFF).ToString("X").ToLowerInvariant();
                if (x.Length < 2)
                {
                    sb.Append("0");
                }
                sb.Append(x);
            }

            return sb.ToString();
        } // End Function CreateMD5Hash 

    }
    // End Class Joomla15PasswordHash 
 


    class S3FileManager 
    {
        #region "-------------------------AmazonFunctions-----------------"

        /// <summary>
        /// Used by every helper here except CreateFolder, DoesFolderExist and DoesFileExist, which
        /// take the bucket name as an argument.
        /// </summary>
        public const String BUCKET_NAME = "qualaraS3DemoBucket";
        /// <summary>
        /// The fixed object key that GetFile, DeleteFile, CopyFile, ShareFile and MakeUrl all
        /// operate on.
        /// </summary>
        private const String S3_KEY = "s3_key";

        public static String AWSAccessKey;
        public static String AWSSecretKey;

        public static String username { get; set; }

        public static String parent_id { get; set; }

        public static int uid { get; set; }

        public static String usertype { get; set; }

        public static String foldname { get; set; }

        public static String Caption;
        public static Image logo;

        public static void Main_new()
        {
            // Creating the client makes no request; the bucket listing inside CreateBucket is the
            // first call that sends the credentials.
            Amazon.S3.AmazonS3 client = GetS3Client();

            //For valid credentials confirmation
            CreateBucket(client);

        }

        public static Amazon.S3.AmazonS3 GetS3Client()
        {

            Amazon.S3.AmazonS3 s3Client = Amazon.AWSClientFactory.CreateAmazonS3Client(AWSAccessKey, AWSSecretKey);

            return s3Client;

        }

        private static void CreateBucket(Amazon.S3.AmazonS3 client)
        {

            // Progress goes to the console rather than to the UI.
            Console.Out.WriteLine("Checking S3 bucket with name " + BUCKET_NAME);

            //Consult bucket list
            Amazon.S3.Model.ListBucketsResponse response = client.ListBuckets();

            bool found = false;

            // Scans the account's bucket list, so creation is attempted only when no bucket has
            // exactly this name.
            foreach (Amazon.S3.Model.S3Bucket bucket in response.Buckets)
                if (bucket.BucketName == BUCKET_NAME)
                {
                    Console.Out.WriteLine("   Bucket found will not create it.");
                    found = true;
                    break;
                };

            if (!found)
            {

                Console.Out.WriteLine("   Bucket not found will create it.");

                Amazon.S3.Model.PutBucketRequest putBucketRequest = new Amazon.S3.Model.PutBucketRequest()
                    .WithBucketName(BUCKET_NAME);

                client.PutBucket(putBucketRequest);

                Console.Out.WriteLine("Created S3 bucket with name " + BUCKET_NAME);

            }

        } //End Function createBucket

        public static void CreateNewFile(Amazon.S3.AmazonS3 client)
        {

            string demoFileName = "Demo Create File.txt";

            Amazon.S3.Model.PutObjectRequest request = new Amazon.S3.Model.PutObjectRequest();

            request.WithBucketName(BUCKET_NAME);



            request.WithKey(demoFileName);



            request.WithContentBody("This is body of S3 object.");



            client.PutObject(request);

        }

        public static void CreateNewFolder(Amazon.S3.AmazonS3 client)
        {

            // The trailing slash and empty body make this a zero-byte folder marker object.
            string demoFolderName = "jdoe/";

            Amazon.S3.Model.PutObjectRequest request = new Amazon.S3.Model.PutObjectRequest();

            request.WithBucketName(BUCKET_NAME);



            request.WithKey(demoFolderName);



            request.WithContentBody("");



            client.PutObject(request);

        }

        public static void CreateNewFileInFolder(Amazon.S3.AmazonS3 client)
        {

            string demoFileNameinFolder = "Demo Create Folder/Demo Create File.txt";

            Amazon.S3.Model.PutObjectRequest request = new Amazon.S3.Model.PutObjectRequest();

            request.WithBucketName(BUCKET_NAME);

            request.WithKey(demoFileNameinFolder);



            request.WithContentBody("This is body of S3 object.");



            client.PutObject(request);

        }

        public static void UploadFile(String fln)
        {

            Amazon.S3.AmazonS3 Client = GetS3Client();



            // The argument is both the object key and the source file, resolved against the
            // current directory, so a relative path such as "docs/a.zip" becomes that key.
            String filepath = System.IO.Path.GetFullPath(fln);

            Amazon.S3.Model.PutObjectRequest request = new Amazon.S3.Model.PutObjectRequest();


            request.WithBucketName(BUCKET_NAME);

            request.WithKey(fln);


            request.Timeout = -1;

            // 300000 ms, so each read or write on the upload stream may take up to five minutes.
            request.ReadWriteTimeout = 300000;


            request.WithFilePath(filepath);



            Client.PutObject(request);

        }

        public static System.IO.MemoryStream GetFile(Amazon.S3.AmazonS3 s3Client)
        {

            // Disposes the client passed in, so the caller must not use it after this returns.
            using (s3Client)
            {

                try
                {

                    MemoryStream memStream = new MemoryStream();

                    Amazon.S3.Model.GetObjectResponse response
                      = s3Client.GetObject(new Amazon.S3.Model.GetObjectRequest()
                          .WithBucketName(BUCKET_NAME)
                          .WithKey(S3_KEY)
                    );


                    using (response)
                    {


                        // Copies the response in 8 KB chunks into memory, so the whole object is
                        // held in the returned stream.
                        using (BufferedStream bin = new BufferedStream(response.ResponseStream))
                        {


                            byte[] buffer = new byte[8192];


                            int read = 0;


                            while ((read = bin.Read(buffer, 0, buffer.Length)) > 0)
                            {


                                memStream.Write(buffer, 0, read);



                            }


                        }


                        // Rewinds so the caller reads from the first byte rather than from the end
                        // left by the writes.
                        memStream.Position = 0;
                        return memStream;

                    }

                }
                catch (Amazon.S3.AmazonS3Exception)
                {

                }

            }

            // Reached only when the S3 request throws; the caller gets null instead of an
            // exception.
            return null;

        }

        public static ListView readfiles()
        {

            Amazon.S3.AmazonS3 Client = GetS3Client();


            Amazon.S3.Model.ListObjectsRequest request = new Amazon.S3.Model.ListObjectsRequest();


            request.BucketName = BUCKET_NAME;


            Amazon.S3.Model.ListObjectsResponse response = Client.ListObjects(request);

            // Builds a fresh, unparented ListView whose rows the caller may copy; only the first
            // page of a single listing call is read.
            ListView fileList = new ListView();

            foreach (Amazon.S3.Model.S3Object entry in response.S3Objects)
            {


                // Six subitems per row: key, size, ETag, owner name, last-modified text and a
                // fixed "Zip" type label.
                String[] value = { "", "", "", "", "", "" };


                value[0] = entry.Key;


                value[1] = (entry.Size).ToString();//Filesize

                value[2] = entry.ETag;


                value[3] = entry.Owner.DisplayName;


                value[4] = entry.LastModified; //Last Date Modified

                value[5] = "Zip";


                ListViewItem item = new ListViewItem(value);

                fileList.Items.Add(item);

            }

            return fileList;

        }

        public static void DeleteFile(Amazon.S3.AmazonS3 Client)
        {


                Amazon.S3.Model.DeleteObjectRequest DelObjRequest = new Amazon.S3.Model.DeleteObjectRequest()


                    .WithBucketName(BUCKET_NAME)


                    .WithKey(S3_KEY);




                Client.DeleteObject(DelObjRequest);



        }

        public static void CopyFile(Amazon.S3.AmazonS3 s3Client)
        {

            // The copy stays in the same bucket under the key "Copy of " followed by S3_KEY.
            string CopyObjectName = "Copy of " + S3_KEY;

            Amazon.S3.Model.CopyObjectRequest request = new Amazon.S3.Model.CopyObjectRequest()

                 .WithSourceBucket(BUCKET_NAME)
                 .WithSourceKey(S3_KEY)
                 .WithDestinationBucket(BUCKET_NAME)
                 .WithDestinationKey(CopyObjectName);


            s3Client.CopyObject(request);




        } //END FUNCTION COPYFILE

        public static void ShareFile(Amazon.S3.AmazonS3 s3Client)
        {

            // Make object publicly accessible or private

            s3Client.SetACL(new Amazon.S3.Model.SetACLRequest()

                .WithBucketName(BUCKET_NAME)

                .WithKey(S3_KEY)

                .WithCannedACL(Amazon.S3.Model.S3CannedACL.PublicRead)

                );

        }

        public static String MakeUrl(Amazon.S3.AmazonS3 s3Client)
        {
            // The signed link stops working 30 minutes after the local time at which it is made.
            string url = s3Client.GetPreSignedURL(new Amazon.S3.Model.GetPreSignedUrlRequest()

                .WithBucketName(BUCKET_NAME)

                .WithKey(S3_KEY)

                .WithExpires(DateTime.Now.AddMinutes(30.0)));

            return url;

        }

        public static void CreateFolder(String folderName, String bucketName)
        {

            Amazon.S3.AmazonS3 s3Client = GetS3Client();


            // Appends the slash so the folder marker matches the prefix that DoesFolderExist looks
            // for.
            string folderToCreate = folderName + "/";

            Amazon.S3.Model.PutObjectRequest request = new Amazon.S3.Model.PutObjectRequest()
                    .WithBucketName(bucketName)
                    .WithStorageClass(Amazon.S3.Model.S3StorageClass.Standard)
                    .WithServerSideEncryptionMethod(Amazon.S3.Model.ServerSideEncryptionMethod.None)
                    .WithKey(folderToCreate)
                    .WithContentBody(string.Empty);
            try
            {
                s3Client.PutObject(request);
            }
            catch (Amazon.S3.AmazonS3Exception amazonS3Exception)
            {//log error
                // Failures are reported in a message box, so the caller never sees an exception
                // from the put.
                MessageBox.Show("Error " + amazonS3Exception.Message);
            }
        }

        public static bool DoesFolderExist(String key, String bucketName)
        {

            Amazon.S3.AmazonS3 s3Client = GetS3Client();

            try
            {
                Amazon.S3.Model.ListObjectsRequest request = new Amazon.S3.Model.ListObjectsRequest();

                request.BucketName = bucketName;
                // The slash keeps a key such as "doc" from matching a sibling folder such as
                // "docs/".
                request.WithPrefix(key + "/");

                request.MaxKeys = 1;

                using (Amazon.S3.Model.ListObjectsResponse response = s3Client.ListObjects(request))
                {

                    // Any object under the prefix, the marker itself or a file inside it, counts
                    // as the folder existing.
                    return (response.S3Objects.Count > 0);

                }
            }
            catch (Amazon.S3.AmazonS3Exception s3Exception)
            {
                if (s3Exception.StatusCode == System.Net.HttpStatusCode.NotFound)
                    return false;
                // Every S3 error, not only a not-found status, yields false.
                return false;

            }
        }

        public static bool DoesFileExist(String key, String bucketName)
        {

            Amazon.S3.AmazonS3 s3Client = GetS3Client();

            try
            {
                Amazon.S3.Model.ListObjectsRequest request = new Amazon.S3.Model.ListObjectsRequest();

                request.BucketName = bucketName;
                request.WithPrefix(key);

                request.MaxKeys = 1;

                using (Amazon.S3.Model.ListObjectsResponse response = s3Client.ListObjects(request))
                {

                    // Keys are listed in ascending order, and an exact match is a prefix of all
                    // other keys under that prefix, so when it exists it is always the single
                    // returned entry; "a.txt.bak" alone does not count as "a.txt".
                    return (response.S3Objects.Count > 0 && response.S3Objects[0].Key == key);

                }
            }
            catch (Amazon.S3.AmazonS3Exception s3Exception)
            {
                if (s3Exception.StatusCode == System.Net.HttpStatusCode.NotFound)
                    return false;
                return false;

            }
        }
        #endregion
    }
}
