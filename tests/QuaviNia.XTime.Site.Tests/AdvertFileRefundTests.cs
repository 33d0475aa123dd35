/*
 * Tests the site's admin and app endpoints for advert spaces, file servers, upload tokens, remote
 * file fetches and refund orders, calling them through the test base's CallAsync and checking the
 * JSON answers. Each test signs in as admin first. It then seeds data either through the endpoints
 * themselves or straight through repositories inside InScopeAsync. The per-instance _bucket name
 * sends stored files to a folder of their own under the temp path, which Stored points at, and it
 * fixes the scope that upload tokens must carry. Refusals are checked through PostAsync, whose
 * Status exposes the raw HTTP status.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Caching.Extension;
using QuaviNia.XTime.Site.Advert;
using QuaviNia.XTime.Site.Application;

namespace QuaviNia.XTime.Site.Tests;

public class AdvertFileRefundTests : SiteTestBase
{
    /// <summary>
    /// A fresh name for each instance, and xUnit builds one instance per test, so files under the
    /// temp folder and the scope inside upload tokens never meet another test's; format "N" gives
    /// 32 hex digits without dashes.
    /// </summary>
    private readonly string _bucket = "bucket-" + Guid.NewGuid().ToString("N");

    /// <summary>
    /// Inserts an application named 商城 and a client under it in one scope, then returns the id read
    /// from the same client object after the insert; a tenantId makes a client that belongs to that
    /// tenant.
    /// </summary>
    private async Task<Guid> AddClientAsync(Guid? tenantId = null)
    {
        var client = new ApplicationClients { Name = "安卓端", TenantId = tenantId };
        await InScopeAsync(async sp =>
        {
            client.ApplicationId = (await sp.GetRequiredService<IApplicationsRepository>().InsertAsync(new Applications { Name = "商城" })).Id;
            await sp.GetRequiredService<IApplicationClientsRepository>().InsertAsync(client);
        });
        return client.Id;
    }

    private Task<JToken> AddFileServerAsync(string title, bool isDefault, int sort = 0) =>
        CallAsync("FileServersAdmin/Insert", new { input = new { title, code = "QiniuYun", accessKey = "ak", secretKey = "sk", bucket = _bucket, linkAddress = "https://cdn.test/", isDefault, sort } });

    /// <summary>
    /// Where an uploaded object is expected on disk: temp folder, then bucket, then key, so
    /// "img/one.png" maps to &lt;temp&gt;/bucket-…/img/one.png.
    /// </summary>
    private string Stored(string key) => Path.Combine(Path.GetTempPath(), _bucket, key);

    [Fact]
    public async Task Advert_spaces_are_inserted_updated_paged_and_deleted_with_their_adverts()
    {
        await SignInAdminAsync();
        var clientId = await AddClientAsync();
        // This space is tied to the client and through it to the application 商城, whose name the
        // answer carries; the second space has no client, which the unfiltered counts later rely
        // on.
        var space = await CallAsync("AdvertSpacesAdmin/Insert", new { input = new { applicationClientId = clientId, title = "首页", code = "home", height = 10, width = 20, sort = 1 } });
        await CallAsync("AdvertSpacesAdmin/Insert", new { input = new { title = "其他", code = "other" } });
        var id = (Guid)space["id"];
        Assert.Equal("商城", (string)space["applicationName"]);

        // A cached advert list is planted under the space's key, so the later null read shows that
        // the update evicted it.
        var cacheKey = new AdvertSpaceAdvertsCacheKey(id).ToString();
        await InScopeAsync(async sp =>
        {
            await sp.GetRequiredService<IRedisDistributedExtension>().SetStringAsync(cacheKey, "[]");
            var adverts = sp.GetRequiredService<IAdvertsRepository>();
            await adverts.InsertAsync(new Adverts { AdvertSpaceID = id, Title = "甲", Sort = 1 });
            await adverts.InsertAsync(new Adverts { AdvertSpaceID = id, Title = "乙", Sort = 2 });
        });
        var updated = await CallAsync("AdvertSpacesAdmin/Update", new { id, input = new { title = "首页轮播", height = 30, width = 40, status = 1, sort = 2 } });
        Assert.Equal(30, (int)updated["height"]);
        await InScopeAsync(async sp => Assert.Null(await sp.GetRequiredService<IRedisDistributedExtension>().GetStringAsync(cacheKey)));
        Assert.Equal("首页轮播", (string)(await CallAsync("AdvertSpacesAdmin/Get", new { id }))["title"]);

        // The client filter keeps only the first space, while no filter counts both.
        var page = await CallAsync("AdvertSpacesAdmin/GetPage", new { input = new { clientId = clientId.ToString() } });
        Assert.Equal(1, (int)page["totalCount"]);
        Assert.Equal("商城", (string)page["items"][0]["appSiteName"]);
        Assert.Equal("安卓端", (string)page["items"][0]["appClientName"]);
        Assert.Equal(2, (int)(await CallAsync("AdvertSpacesAdmin/GetPage", new { input = new { } }))["totalCount"]);

        // The expected order puts 乙 (Sort 2) before 甲 (Sort 1), so adverts come back with the
        // higher Sort first, each carrying its space's updated title.
        var adverts = await CallAsync("AdvertSpacesAdmin/SelectAdvert", new { input = new { advertSpaceCode = "home" } });
        Assert.Equal(new[] { "乙", "甲" }, adverts["items"].Select(a => (string)a["title"]));
        Assert.Equal("首页轮播", (string)adverts["items"][0]["spaceName"]);
        Assert.Equal(0, (int)(await CallAsync("AdvertSpacesAdmin/SelectAdvert", new { input = new { advertSpaceCode = "none" } }))["totalCount"]);

        // The other space never had adverts, so a zero total after the delete shows that both
        // adverts went with their space; reading the deleted space is then refused with 403.
        Assert.True((bool)(await CallAsync("AdvertSpacesAdmin/Delete", new { id }))["result"]);
        Assert.Equal(0, (int)(await CallAsync("AdvertSpacesAdmin/SelectAdvert", new { input = new { } }))["totalCount"]);
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync("AdvertSpacesAdmin/Get", new { id })).Status);
    }

    [Fact]
    public async Task File_servers_are_kept_and_the_default_one_is_in_use()
    {
        await SignInAdminAsync();
        // Neither server is default, and the one with the lower sort (1) is what GetCurrentUsing
        // is expected to return.
        var first = await AddFileServerAsync("七牛甲", false, 1);
        var second = await AddFileServerAsync("七牛乙", false, 2);
        Assert.Equal((string)first["id"], (string)(await CallAsync("FileServersAdmin/GetCurrentUsing"))["id"]);

        var id = (Guid)second["id"];
        // Marking the second server as default makes it current, although its sort (2) is higher.
        await CallAsync("FileServersAdmin/Update", new { id, input = new { title = "七牛默认", code = "QiniuYun", bucket = _bucket, isDefault = true } });
        Assert.Equal("七牛默认", (string)(await CallAsync("FileServersAdmin/Get", new { id }))["title"]);
        Assert.Equal((string)second["id"], (string)(await CallAsync("FileServersAdmin/GetCurrentUsing"))["id"]);

        // The keyword 七牛 matches both titles, and the titles are sorted here because the order of
        // the page is not asserted.
        var page = await CallAsync("FileServersAdmin/GetPage", new { input = new { keyword = "七牛" } });
        Assert.Equal(new[] { "七牛甲", "七牛默认" }, page["items"].Select(a => (string)a["title"]).OrderBy(t => t));
        Assert.Equal(1, (int)(await CallAsync("FileServersAdmin/GetPage", new { input = new { keyword = "默认" } }))["totalCount"]);

        // After the delete only 七牛甲 remains, and updating the deleted server is refused.
        await CallAsync("FileServersAdmin/Delete", new { id });
        Assert.Equal(1, (int)(await CallAsync("FileServersAdmin/GetPage", new { input = new { } }))["totalCount"]);
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync("FileServersAdmin/Update", new { id, input = new { title = "x" } })).Status);
    }

    [Fact]
    public async Task Upload_tokens_are_signed_for_the_key_and_another_tenants_client_is_refused()
    {
        await SignInAdminAsync();
        // With no file server yet, a token request is refused; the server added next is the
        // default one.
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync("FileServersAdmin/GetUploadToken", new { input = new { fileName = "a.png" } })).Status);
        await AddFileServerAsync("七牛", true);

        // A bare file name is placed under uploads/year/month/day with unpadded numbers, so a 5th
        // of March gives uploads/<year>/3/5/a.png, while a given file path is used as it stands.
        var today = DateTime.Now;
        var token = await CallAsync("FileServersAdmin/GetUploadToken", new { input = new { fileName = "a.png" } });
        AssertToken(token, $"uploads/{today.Year}/{today.Month}/{today.Day}/a.png");
        AssertToken(await CallAsync("FileServersAdmin/GetUploadSpecifyPathToken", new { input = new { filePath = "docs/b.pdf" } }), "docs/b.pdf");

        // The app endpoint accepts a client of the signed-in tenant but refuses one made with a
        // random other tenant id.
        var clientId = await AddClientAsync();
        AssertToken(await CallAsync("FileServersApp/GetUploadToken", new { input = new { applicationClientId = clientId, fileName = "c.png" } }), $"uploads/{today.Year}/{today.Month}/{today.Day}/c.png");
        var otherTenants = await AddClientAsync(Guid.NewGuid());
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync("FileServersApp/GetUploadToken", new { input = new { applicationClientId = otherTenants, fileName = "c.png" } })).Status);
    }

    /// <summary>
    /// Checks a token of the form accessKey:signature:policy. The signature is the URL-safe Base64
    /// of HMAC-SHA1 keyed by the secret key, and the policy decodes to JSON whose scope is
    /// bucket:key and whose deadline lies ahead of now.
    /// </summary>
    private void AssertToken(JToken answer, string key)
    {
        Assert.Equal(key, (string)answer["key"]);
        Assert.Equal("https://cdn.test/", (string)answer["linkAddress"]);
        var parts = ((string)answer["token"]).Split(':');
        Assert.Equal("ak", parts[0]);
        // The HMAC is taken over the policy exactly as it stands in the token, still encoded, not
        // over the decoded JSON.
        Assert.Equal(UrlSafe(HMACSHA1.HashData(Encoding.UTF8.GetBytes("sk"), Encoding.UTF8.GetBytes(parts[2]))), parts[1]);
        // Swapping - and _ back to + and / lets Convert decode the URL-safe policy; this works
        // only while the server keeps the = padding, which Convert requires.
        var policy = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(parts[2].Replace('-', '+').Replace('_', '/'))));
        Assert.Equal($"{_bucket}:{key}", (string)policy["scope"]);
        Assert.True((long)policy["deadline"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds());
    }

    /// <summary>
    /// Standard Base64 with + and / replaced by - and _, and the padding left as it is.
    /// </summary>
    private static string UrlSafe(byte[] data) => Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');

    [Fact]
    public async Task Remote_files_are_fetched_and_bytes_uploaded_into_the_bucket()
    {
        // Port 0 makes the OS pick a free port, and the probe is stopped at once so that
        // HttpListener can claim the same port on 127.0.0.1.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // Serves the test in the background: /pic.png answers 200, any other path 404, and both
        // send the body "picture"; the task is discarded, so nothing waits for it.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                context.Response.StatusCode = context.Request.Url!.AbsolutePath == "/pic.png" ? 200 : 404;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes("picture"));
                context.Response.Close();
            }
        });

        await SignInAdminAsync();
        await AddFileServerAsync("七牛", true);
        var clientId = await AddClientAsync();
        // The extension comes from the remote URL, so the name img/one plus .png becomes
        // img/one.png, stored under this bucket's folder.
        var fetched = await CallAsync("FileServersAdmin/DownloadRemoteFile", new { input = new { applicationClientId = clientId, remoteFileUrl = url + "pic.png", fileName = "img/one" } });
        Assert.Equal("img/one.png", (string)fetched["fileName"]);
        Assert.Equal("https://cdn.test/", (string)fetched["fileServerUrl"]);
        Assert.Equal("picture", System.IO.File.ReadAllText(Stored("img/one.png")));
        // A 404 from the remote host gives a null answer, while an unknown client id is refused
        // outright.
        Assert.Equal(JTokenType.Null, (await CallAsync("FileServersAdmin/DownloadRemoteFile", new { input = new { applicationClientId = clientId, remoteFileUrl = url + "missing.png", fileName = "img/none" } })).Type);
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync("FileServersAdmin/DownloadRemoteFile", new { input = new { applicationClientId = Guid.NewGuid(), remoteFileUrl = url + "pic.png" } })).Status);

        // With no client given, the fetch still stores the file, and the returned name locates it
        // on disk as it stands.
        var tenantFetched = await CallAsync("FileServersAdmin/DownloadRemoteFile", new { input = new { remoteFileUrl = url + "pic.png", fileName = "img/two" } });
        Assert.Equal("picture", System.IO.File.ReadAllText(Stored((string)tenantFetched["fileName"])));
        // Files fetched without a name each get a key of their own.
        async Task<string> FetchedNameAsync(object input) => (string)(await CallAsync("FileServersAdmin/DownloadRemoteFile", new { input }))["fileName"];
        foreach (var nameless in new object[] { new { applicationClientId = clientId, remoteFileUrl = url + "pic.png" }, new { remoteFileUrl = url + "pic.png" } })
        {
            Assert.NotEqual(await FetchedNameAsync(nameless), await FetchedNameAsync(nameless));
        }

        // Bytes are stored under exactly the path given, extension included.
        var uploaded = await CallAsync("FileServersAdmin/UploadFileByte", new { input = new { data = Encoding.UTF8.GetBytes("bytes"), filePath = "bin/three.txt" } });
        Assert.Equal("bin/three.txt", (string)uploaded["fileName"]);
        Assert.Equal("bytes", System.IO.File.ReadAllText(Stored("bin/three.txt")));
        // The folder "bin" cannot be written as a file: the upload answers null.
        Assert.Equal(JTokenType.Null, (await CallAsync("FileServersAdmin/UploadFileByte", new { input = new { data = Encoding.UTF8.GetBytes("bytes"), filePath = "bin" } })).Type);
    }

    [Fact]
    public async Task Refund_orders_are_created_processing_updated_and_filtered()
    {
        await SignInAdminAsync();
        var orderId = Guid.NewGuid();
        // A new refund order starts in status 0.
        var created = await CallAsync("RefundOrdersAdmin/Create", new { input = new { orderId, outTradeNumber = "T1", outRefundNumber = "R1", total = 100, refund = 40, reason = "不要了" } });
        await CallAsync("RefundOrdersAdmin/Create", new { input = new { orderId = Guid.NewGuid(), outTradeNumber = "T2", outRefundNumber = "R2", total = 50, refund = 50 } });
        Assert.Equal(0, (int)created["status"]);
        var id = (Guid)created["id"];

        // Setting status 1 also stamps complateDate.
        var updated = await CallAsync("RefundOrdersAdmin/Update", new { id, input = new { remark = "已退", status = 1 } });
        Assert.Equal(1, (int)updated["status"]);
        Assert.NotNull((DateTime?)updated["complateDate"]);
        var selected = await CallAsync("RefundOrdersAdmin/Select", new { id });
        Assert.Equal("已退", (string)selected["remark"]);
        Assert.Equal("T1", (string)selected["outTradeNumber"]);
        // Selecting an id that does not exist is refused with 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await PostAsync("RefundOrdersAdmin/Select", new { id = Guid.NewGuid() })).Status);

        // Dates are sent as yyyy-MM-dd strings; start and end both set to today still count both
        // orders made today, so an end date covers its whole day, and yesterday as the end
        // excludes them.
        var today = DateTime.Today.ToString("yyyy-MM-dd");
        var yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
        async Task<int> Count(object input) => (int)(await CallAsync("RefundOrdersAdmin/GetPage", new { input }))["totalCount"];
        Assert.Equal(2, await Count(new { createStartDate = today, createEndDate = today }));
        Assert.Equal(0, await Count(new { createEndDate = yesterday }));
        // Number filters match their own field: T1 with its order id and R1 finds one order, while
        // R1 given as the trade number finds none.
        Assert.Equal(1, await Count(new { outTradeNumber = "T1", orderId, outRefundNumber = "R1" }));
        // Only the updated order has status 1 and a completion date, which falls today.
        Assert.Equal(1, await Count(new { status = 1, complateEndDate = today }));
        Assert.Equal(1, await Count(new { status = 0 }));
        Assert.Equal(0, await Count(new { outTradeNumber = "R1" }));
    }
}
