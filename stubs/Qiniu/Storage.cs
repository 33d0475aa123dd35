// Stand-in for the Qiniu SDK (Qiniu.Storage): upload policy, remote fetch and form upload.
// A bucket is a local folder: <system temp dir>/<bucket>/ (the calls carry no configuration).
using System.Text.Json;
using Qiniu.Http;
using Qiniu.Util;

namespace Qiniu.Storage
{
    public class PutPolicy
    {
        public string Scope { get; set; }
        public long Deadline { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;

        public string ToJsonString() => JsonSerializer.Serialize(new { scope = Scope, deadline = Deadline });
    }

    public class Zone
    {
        public static readonly Zone ZONE_CN_East = new();
    }

    public class Config
    {
        public Zone Zone { get; set; }
    }

    public class PutExtra
    {
        public int MaxRetryTimes { get; set; }
    }

    public class FetchResult : HttpResult { }

    public class BucketManager
    {
        /// <summary>
        /// Both arguments are ignored here; the real manager signs its requests with the Mac and
        /// sends them to the zone's hosts.
        /// </summary>
        public BucketManager(Mac mac, Config config) { }

        internal static void Save(string bucket, string key, byte[] data)
        {
            var path = Path.Combine(Path.GetTempPath(), bucket, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
        }

        public FetchResult Fetch(string url, string bucket, string key)
        {
            using var http = new HttpClient();
            var response = http.GetAsync(url).GetAwaiter().GetResult();
            if (response.IsSuccessStatusCode)
                Save(bucket, key, response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult());
            return new FetchResult { Code = response.IsSuccessStatusCode ? 200 : (int)response.StatusCode };
        }
    }

    public class FormUploader
    {
        public FormUploader(Config config) { }

        /// <summary>The bucket is read from the token's policy scope ("bucket:key"); a write that fails is answered with code 500.</summary>
        public HttpResult UploadData(byte[] data, string key, string token, PutExtra extra)
        {
            // The token's signature is never checked in this stub, unlike the real upload service,
            // which refuses a badly signed token.
            var policy = token.Split(':')[2].Replace('-', '+').Replace('_', '/');
            var scope = JsonDocument.Parse(Convert.FromBase64String(policy)).RootElement.GetProperty("scope").GetString();
            try
            {
                BucketManager.Save(scope.Split(':')[0], key, data);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                return new HttpResult { Code = 500 };
            }
            return new HttpResult { Code = 200 };
        }
    }
}
