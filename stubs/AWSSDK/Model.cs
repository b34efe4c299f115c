// Stand-in for the request and response types of the AWS SDK for .NET version 1 (Amazon.S3.Model):
// each request fills the matching AWSSDK.S3 version 3 request, each response is read off the
// version 3 response.
extern alias v3;

using System;
using System.Collections.Generic;
using System.IO;

namespace Amazon.S3.Model
{
    public class S3Response : IDisposable
    {
        private readonly Amazon.Runtime.AmazonWebServiceResponse response;

        internal S3Response(Amazon.Runtime.AmazonWebServiceResponse response)
        {
            this.response = response;
        }

        public void Dispose()
        {
            IDisposable disposable = response as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Unlike the v1 SDK, where this derives from S3Response, it is not disposable, and its buckets
    /// carry only names, without creation dates.
    /// </summary>
    public class ListBucketsResponse
    {
        internal ListBucketsResponse(v3::Amazon.S3.Model.ListBucketsResponse response)
        {
            Buckets = response.Buckets.ConvertAll(bucket => new S3Bucket { BucketName = bucket.BucketName });
        }

        public List<S3Bucket> Buckets { get; private set; }
    }

    public class S3Bucket
    {
        public string BucketName { get; set; }
    }

    public class GetObjectResponse : S3Response
    {
        internal GetObjectResponse(v3::Amazon.S3.Model.GetObjectResponse response)
            : base(response)
        {
            ResponseStream = response.ResponseStream;
        }

        public Stream ResponseStream { get; private set; }
    }

    public class ListObjectsResponse : S3Response
    {
        internal ListObjectsResponse(v3::Amazon.S3.Model.ListObjectsResponse response)
            : base(response)
        {
            // LastModified is the v3 DateTime formatted by the current culture, not the timestamp
            // text that the v1 SDK kept as the service sent it.
            S3Objects = response.S3Objects.ConvertAll(entry => new S3Object
            {
                Key = entry.Key,
                Size = entry.Size,
                ETag = entry.ETag,
                Owner = new Owner { DisplayName = entry.Owner.DisplayName },
                LastModified = entry.LastModified.ToString()
            });
        }

        public List<S3Object> S3Objects { get; private set; }
    }

    public class S3Object
    {
        public string Key { get; set; }
        public long Size { get; set; }
        public string ETag { get; set; }
        public Owner Owner { get; set; }
        public string LastModified { get; set; }
    }

    public class Owner
    {
        public string DisplayName { get; set; }
    }

    public class CopyObjectResponse : S3Response
    {
        internal CopyObjectResponse(v3::Amazon.S3.Model.CopyObjectResponse response)
            : base(response)
        {
        }
    }

    public class PutBucketRequest
    {
        internal readonly v3::Amazon.S3.Model.PutBucketRequest Request = new v3::Amazon.S3.Model.PutBucketRequest();

        public PutBucketRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }
    }

    public class PutObjectRequest
    {
        internal readonly v3::Amazon.S3.Model.PutObjectRequest Request = new v3::Amazon.S3.Model.PutObjectRequest();

        public PutObjectRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public PutObjectRequest WithKey(string key)
        {
            Request.Key = key;
            return this;
        }

        public PutObjectRequest WithContentBody(string contentBody)
        {
            Request.ContentBody = contentBody;
            return this;
        }

        public PutObjectRequest WithFilePath(string filePath)
        {
            Request.FilePath = filePath;
            return this;
        }

        public PutObjectRequest WithStorageClass(S3StorageClass storageClass)
        {
            Request.StorageClass = storageClass.Value;
            return this;
        }

        public PutObjectRequest WithServerSideEncryptionMethod(ServerSideEncryptionMethod method)
        {
            Request.ServerSideEncryptionMethod = method.Value;
            return this;
        }

        // Milliseconds; -1 waits without end.
        public int Timeout
        {
            set { Request.Timeout = TimeSpan.FromMilliseconds(value); }
        }

        public int ReadWriteTimeout
        {
            set { Request.ReadWriteTimeout = TimeSpan.FromMilliseconds(value); }
        }
    }

    public class GetObjectRequest
    {
        internal readonly v3::Amazon.S3.Model.GetObjectRequest Request = new v3::Amazon.S3.Model.GetObjectRequest();

        public GetObjectRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public GetObjectRequest WithKey(string key)
        {
            Request.Key = key;
            return this;
        }
    }

    public class ListObjectsRequest
    {
        internal readonly v3::Amazon.S3.Model.ListObjectsRequest Request = new v3::Amazon.S3.Model.ListObjectsRequest();

        public string BucketName
        {
            set { Request.BucketName = value; }
        }

        public int MaxKeys
        {
            set { Request.MaxKeys = value; }
        }

        public ListObjectsRequest WithPrefix(string prefix)
        {
            Request.Prefix = prefix;
            return this;
        }
    }

    public class DeleteObjectRequest
    {
        internal readonly v3::Amazon.S3.Model.DeleteObjectRequest Request = new v3::Amazon.S3.Model.DeleteObjectRequest();

        public DeleteObjectRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public DeleteObjectRequest WithKey(string key)
        {
            Request.Key = key;
            return this;
        }
    }

    public class CopyObjectRequest
    {
        internal readonly v3::Amazon.S3.Model.CopyObjectRequest Request = new v3::Amazon.S3.Model.CopyObjectRequest();

        public CopyObjectRequest WithSourceBucket(string bucketName)
        {
            Request.SourceBucket = bucketName;
            return this;
        }

        public CopyObjectRequest WithSourceKey(string key)
        {
            Request.SourceKey = key;
            return this;
        }

        public CopyObjectRequest WithDestinationBucket(string bucketName)
        {
            Request.DestinationBucket = bucketName;
            return this;
        }

        public CopyObjectRequest WithDestinationKey(string key)
        {
            Request.DestinationKey = key;
            return this;
        }
    }

    public class SetACLRequest
    {
        internal readonly v3::Amazon.S3.Model.PutACLRequest Request = new v3::Amazon.S3.Model.PutACLRequest();

        public SetACLRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public SetACLRequest WithKey(string key)
        {
            Request.Key = key;
            return this;
        }

        public SetACLRequest WithCannedACL(S3CannedACL cannedACL)
        {
            Request.CannedACL = cannedACL.Value;
            return this;
        }
    }

    public class GetPreSignedUrlRequest
    {
        internal readonly v3::Amazon.S3.Model.GetPreSignedUrlRequest Request = new v3::Amazon.S3.Model.GetPreSignedUrlRequest();

        public GetPreSignedUrlRequest WithBucketName(string bucketName)
        {
            Request.BucketName = bucketName;
            return this;
        }

        public GetPreSignedUrlRequest WithKey(string key)
        {
            Request.Key = key;
            return this;
        }

        public GetPreSignedUrlRequest WithExpires(DateTime expires)
        {
            Request.Expires = expires;
            return this;
        }
    }

    /// <summary>
    /// Only PublicRead exists here; in the v1 SDK S3CannedACL is an enum that also holds the other
    /// canned ACLs.
    /// </summary>
    public sealed class S3CannedACL
    {
        public static readonly S3CannedACL PublicRead = new S3CannedACL(v3::Amazon.S3.S3CannedACL.PublicRead);

        internal readonly v3::Amazon.S3.S3CannedACL Value;

        private S3CannedACL(v3::Amazon.S3.S3CannedACL value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Only Standard exists here, where the v1 SDK's enum also has ReducedRedundancy.
    /// </summary>
    public sealed class S3StorageClass
    {
        public static readonly S3StorageClass Standard = new S3StorageClass(v3::Amazon.S3.S3StorageClass.Standard);

        internal readonly v3::Amazon.S3.S3StorageClass Value;

        private S3StorageClass(v3::Amazon.S3.S3StorageClass value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Only None exists here, where the v1 SDK's enum also offers AES256.
    /// </summary>
    public sealed class ServerSideEncryptionMethod
    {
        public static readonly ServerSideEncryptionMethod None = new ServerSideEncryptionMethod(v3::Amazon.S3.ServerSideEncryptionMethod.None);

        internal readonly v3::Amazon.S3.ServerSideEncryptionMethod Value;

        private ServerSideEncryptionMethod(v3::Amazon.S3.ServerSideEncryptionMethod value)
        {
            Value = value;
        }
    }
}
