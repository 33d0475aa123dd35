// Stand-in for the Qiniu SDK (Qiniu.Util): key pair and upload-token signing.
using System.Security.Cryptography;
using System.Text;

namespace Qiniu.Util
{
    public class Mac
    {
        public string AccessKey { get; }
        public string SecretKey { get; }

        public Mac(string accessKey, string secretKey)
        {
            AccessKey = accessKey;
            SecretKey = secretKey;
        }
    }

    public static class Auth
    {
        /// <summary>access key:URL-safe base64 HMAC-SHA1 of the encoded policy:encoded policy</summary>
        public static string CreateUploadToken(Mac mac, string putPolicy)
        {
            var encoded = UrlSafeBase64(Encoding.UTF8.GetBytes(putPolicy));
            var sign = UrlSafeBase64(HMACSHA1.HashData(Encoding.UTF8.GetBytes(mac.SecretKey), Encoding.UTF8.GetBytes(encoded)));
            return mac.AccessKey + ":" + sign + ":" + encoded;
        }

        internal static string UrlSafeBase64(byte[] data) => Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');
    }
}
