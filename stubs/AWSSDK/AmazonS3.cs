// Stand-in for the AWS SDK for .NET version 1 API (Amazon.S3.AmazonS3 and its factory), which
// NuGet does not serve. It holds only the members that src/Image_Manager.cs calls and hands each
// call on to the served AWSSDK.S3 version 3 client, at the endpoint of the appSetting S3ServiceURL.
extern alias v3;

using System;
using System.Configuration;
using System.Net;
using Amazon.S3.Model;

namespace Amazon
{
    public static class AWSClientFactory
    {
        public static Amazon.S3.AmazonS3 CreateAmazonS3Client(string accessKey, string secretKey)
        {
            return new Amazon.S3.AmazonS3Client(accessKey, secretKey, ConfigurationManager.AppSettings["S3ServiceURL"]);
        }
    }
}

namespace Amazon.S3
{
    public interface AmazonS3 : IDisposable
    {
        ListBucketsResponse ListBuckets();
        S3Response PutBucket(PutBucketRequest request);
        S3Response PutObject(PutObjectRequest request);
        GetObjectResponse GetObject(GetObjectRequest request);
        ListObjectsResponse ListObjects(ListObjectsRequest request);
        S3Response DeleteObject(DeleteObjectRequest request);
        CopyObjectResponse CopyObject(CopyObjectRequest request);
        S3Response SetACL(SetACLRequest request);
        string GetPreSignedURL(GetPreSignedUrlRequest request);
    }

    /// <summary>
    /// The SDK's AmazonS3Exception also carries the S3 error code and request id; this stub keeps
    /// only the message, the status code and the inner v3 exception.
    /// </summary>
    public class AmazonS3Exception : Exception
    {
        public AmazonS3Exception(string message, HttpStatusCode statusCode, Exception inner)
            : base(message, inner)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }

    public class AmazonS3Client : AmazonS3
    {
        private readonly v3::Amazon.S3.AmazonS3Client client;
        private readonly v3::Amazon.S3.Protocol protocol;

        public AmazonS3Client(string accessKey, string secretKey, string serviceUrl)
        {
            v3::Amazon.S3.AmazonS3Config config = new v3::Amazon.S3.AmazonS3Config();
            config.ServiceURL = serviceUrl;
            config.ForcePathStyle = true;
            client = new v3::Amazon.S3.AmazonS3Client(accessKey, secretKey, config);
            protocol = serviceUrl.StartsWith("http:", StringComparison.OrdinalIgnoreCase)
                ? v3::Amazon.S3.Protocol.HTTP : v3::Amazon.S3.Protocol.HTTPS;
        }

        private static T Call<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (v3::Amazon.S3.AmazonS3Exception e)
            {
                throw new AmazonS3Exception(e.Message, e.StatusCode, e);
            }
        }

        public ListBucketsResponse ListBuckets()
        {
            return new ListBucketsResponse(Call(() => client.ListBuckets()));
        }

        public S3Response PutBucket(PutBucketRequest request)
        {
            return new S3Response(Call(() => client.PutBucket(request.Request)));
        }

        public S3Response PutObject(PutObjectRequest request)
        {
            return new S3Response(Call(() => client.PutObject(request.Request)));
        }

        public GetObjectResponse GetObject(GetObjectRequest request)
        {
            return new GetObjectResponse(Call(() => client.GetObject(request.Request)));
        }

        public ListObjectsResponse ListObjects(ListObjectsRequest request)
        {
            return new ListObjectsResponse(Call(() => client.ListObjects(request.Request)));
        }

        public S3Response DeleteObject(DeleteObjectRequest request)
        {
            return new S3Response(Call(() => client.DeleteObject(request.Request)));
        }

        public CopyObjectResponse CopyObject(CopyObjectRequest request)
        {
            return new CopyObjectResponse(Call(() => client.CopyObject(request.Request)));
        }

        public S3Response SetACL(SetACLRequest request)
        {
            return new S3Response(Call(() => client.PutACL(request.Request)));
        }

        public string GetPreSignedURL(GetPreSignedUrlRequest request)
        {
            // Any protocol the caller set is replaced by the scheme of the service URL, so an http
            // endpoint gives http links; in the SDK the request's own protocol, HTTPS unless
            // changed, is used.
            request.Request.Protocol = protocol;
            return Call(() => client.GetPreSignedURL(request.Request));
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
