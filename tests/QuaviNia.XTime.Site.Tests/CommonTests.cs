/*
 * Covers the common site services: channel tag counts, logistics companies, the MysteryCodes
 * services, payment channels, regions and third-party app configs. NamesAsync posts { input } to a
 * route and flattens the answer, either a paged result's items or a plain array, into one
 * comma-joined string of a chosen field, so each assert compares a single string. Several tests
 * seed rows through repositories inside InScopeAsync and read them back through admin or public
 * routes. The MysteryCodes tests also delete stored rows or cache entries underneath the routes,
 * to tell cached answers from stored ones.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Caching.Extension;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Enum;

namespace QuaviNia.XTime.Site.Tests;

public class CommonTests : SiteTestBase
{
    private async Task<string> NamesAsync(string route, object input, string name = "name", bool sort = false)
    {
        var json = await CallAsync(route, new { input });
        // A JObject answer is treated as a page whose names sit under items; anything else is
        // taken as the array itself.
        var names = (json is JObject ? json["items"] : json).Select(t => (string)t[name]);
        // With sort false the server's order is kept, so those asserts also check ordering.
        return string.Join(",", sort ? names.Order() : names);
    }

    /// <summary>
    /// Keeps only the status and discards the body.
    /// </summary>
    private async Task<HttpStatusCode> StatusAsync(string route, object body) => (await PostAsync(route, body)).Status;

    [Fact]
    public async Task Channel_tags_count_up_on_insert_and_down_on_delete()
    {
        var channelId = Guid.NewGuid();
        // Each character becomes one tag whose id is that character repeated 32 times, so a, b and
        // c (all hex digits) map to fixed Guids and a name always gets the same id.
        object Tags(string names) => new { channelId, tags = names.Select(n => new { id = Guid.Parse(new string(n, 32)), name = n.ToString() }) };
        // Renders each tag as its name followed by its count and sorts them, giving strings such
        // as a2,b1.
        async Task<string> CountsAsync() => string.Join(",", (await CallAsync("ChannelTagsPublic/GetPage", new { input = new { channelId } }))["items"]
            .Select(t => $"{t["tagName"]}{t["contentQuantity"]}").Order());

        await CallAsync("ChannelTagsAdmin/Insert", new { input = Tags("aab") });
        await CallAsync("ChannelTagsAdmin/Insert", new { input = Tags("a") });
        // Inserting a, a, b and then a gives a2,b1: the repeated a within one call counts once,
        // and the later call adds one more.
        Assert.Equal("a2,b1", await CountsAsync());
        await CallAsync("ChannelTagsAdmin/Delete", new { input = Tags("b") });
        await CallAsync("ChannelTagsAdmin/Delete", new { input = Tags("bc") });
        // Deleting b brings it to 0; deleting b and c then leaves b at 0, not below, and no c
        // entry appears.
        Assert.Equal("a2,b0", await CountsAsync());
        await CallAsync("ChannelTagsAdmin/Update", new { oldTag = Tags("a"), newTag = Tags("bc") });
        // Update takes the old tags off and adds the new ones: a drops from 2 to 1, b rises from 0
        // to 1, and c appears with 1.
        Assert.Equal("a1,b1,c1", await CountsAsync());
    }

    [Fact]
    public async Task Channel_tags_page_by_channel_sorted_and_top()
    {
        var channelId = Guid.NewGuid();
        // Two tags belong to the channel, while z belongs to another channel and never shows up.
        await InScopeAsync(sp => sp.GetRequiredService<IChannelTagsRepository>().InsertManyAsync(new[] {
            new ChannelTags { ChannelId = channelId, TagName = "x", Sort = 1, ContentQuantity = 9, IsTop = true },
            new ChannelTags { ChannelId = channelId, TagName = "y", Sort = 2, ContentQuantity = 3 },
            new ChannelTags { ChannelId = Guid.NewGuid(), TagName = "z" } }));

        Task<string> PageAsync(object input) => NamesAsync("ChannelTagsPublic/GetPage", input, "tagName");
        // sortType 0 lists y (Sort 2) before x (Sort 1).
        Assert.Equal("y,x", await PageAsync(new { channelId, sortType = 0 }));
        // sortType 1 lists x (9 contents) before y (3 contents).
        Assert.Equal("x,y", await PageAsync(new { channelId, sortType = 1 }));
        // isTop keeps only x.
        Assert.Equal("x", await PageAsync(new { channelId, isTop = true }));
        // An unknown channel gives an empty page, which joins to an empty string.
        Assert.Equal("", await PageAsync(new { channelId = Guid.NewGuid() }));
    }

    [Fact]
    public async Task Admin_inserts_updates_gets_and_pages_logistics_companies()
    {
        await SignInAdminAsync();
        // The id is read as a Guid and reused by Update and Get.
        var id = (Guid)(await CallAsync("LogisticsCompaniesAdmin/Insert", new { input = new { name = "SF", sort = 2, status = 1 } }))["id"];
        await CallAsync("LogisticsCompaniesAdmin/Insert", new { input = new { name = "YTO", sort = 1, status = 1 } });
        await CallAsync("LogisticsCompaniesAdmin/Update", new { id, input = new { name = "SF Express", sort = 2, status = 0 } });

        var got = await CallAsync("LogisticsCompaniesAdmin/Get", new { id });
        Assert.Equal(("SF Express", 0), ((string)got["name"], (int)got["status"]));
        // The page lists SF Express (sort 2) before YTO (sort 1).
        Assert.Equal("SF Express,YTO", await NamesAsync("LogisticsCompaniesAdmin/GetPage", new { }));
        // keyword Y matches YTO only.
        Assert.Equal("YTO", await NamesAsync("LogisticsCompaniesAdmin/GetPage", new { keyword = "Y" }));
        // An unknown id answers 404.
        Assert.Equal(HttpStatusCode.NotFound, await StatusAsync("LogisticsCompaniesAdmin/Get", new { id = Guid.NewGuid() }));
    }

    [Fact]
    public async Task Public_logistics_page_shows_enabled_companies_only()
    {
        // Two enabled companies and one disabled; only the enabled ones appear, SF (sort 2) before
        // YTO (sort 1).
        await InScopeAsync(sp => sp.GetRequiredService<ILogisticsCompaniesRepository>().InsertManyAsync(new[] {
            new LogisticsCompanies { Name = "SF", Sort = 2, Status = LogisticsCompaniesStatus.Enable },
            new LogisticsCompanies { Name = "YTO", Sort = 1, Status = LogisticsCompaniesStatus.Enable },
            new LogisticsCompanies { Name = "Off", Sort = 3, Status = LogisticsCompaniesStatus.Disable } }));
        await SignInAdminAsync();
        Assert.Equal("SF,YTO", await NamesAsync("LogisticsCompaniesPublic/GetPage", new { }));
    }

    [Fact]
    public async Task Admin_inserts_gets_and_deletes_mystery_codes()
    {
        // Builds an insert body with one key/value pair and an expiry one day ahead.
        object Input(string value) => new { input = new { config = new[] { new { key = "k", value } }, expirationDate = DateTime.Now.AddDays(1) } };
        // Without signing in, insert answers 401.
        Assert.Equal(HttpStatusCode.Unauthorized, await StatusAsync("MysteryCodesAdmin/Insert", Input("1")));
        await SignInAdminAsync();
        var code = (string)(await CallAsync("MysteryCodesAdmin/Insert", Input("1")))["code"];
        var other = (string)(await CallAsync("MysteryCodesAdmin/Insert", Input("2")))["code"];
        // Codes inserted by the admin are eight characters long.
        Assert.Equal(8, code.Length);

        Assert.Equal("1", (string)(await CallAsync("MysteryCodesAdmin/Get", new { code }))["config"][0]["value"]);
        await CallAsync("MysteryCodesAdmin/Delete", new { code });
        // A deleted code is refused with 403, while the other code stays readable.
        Assert.Equal(HttpStatusCode.Forbidden, await StatusAsync("MysteryCodesAdmin/Get", new { code }));
        Assert.Equal("2", (string)(await CallAsync("MysteryCodesAdmin/Get", new { code = other }))["config"][0]["value"]);
    }

    [Fact]
    public async Task A_user_gets_one_permanent_code_then_served_from_the_cache()
    {
        var user = await SignInBySmsAsync("13900000011");
        Task<JToken> OwnCodeAsync(HttpClient client) => CallAsync("MysteryCodesApp/GetCurrentUserCode", null, client);
        var first = await OwnCodeAsync(user);
        var code = (string)first["code"];
        // The first call creates the user's code with type 2 and the user's id as its first config
        // value.
        Assert.Equal((2, (string)first["userId"]), ((int)first["type"], (string)first["config"][0]["value"]));

        await InScopeAsync(sp => sp.GetRequiredService<IRedisDistributedExtension>().RemoveAsync(new MysteryCodesCurrentUserCacheKey((Guid)first["userId"]).ToString()));
        // With this user's cache entry removed, the same code still comes back, so it is kept
        // rather than regenerated.
        Assert.Equal(code, (string)(await OwnCodeAsync(user))["code"]);
        await InScopeAsync(sp => sp.GetRequiredService<IMysteryCodesRepository>().DeleteAsync(x => x.Code == code));
        // With the stored row deleted too, the code still comes back, which only the cache can now
        // supply.
        Assert.Equal(code, (string)(await OwnCodeAsync(user))["code"]);
        // A second user gets a different code.
        Assert.NotEqual(code, (string)(await OwnCodeAsync(await SignInBySmsAsync("13900000012")))["code"]);
    }

    [Fact]
    public async Task Scan_login_waits_until_a_signed_in_user_writes_off_an_unexpired_scene_code()
    {
        var code = (string)await CallAsync("MysteryCodesPublic/GetSceneCode");
        // Scene codes are twelve characters long.
        Assert.Equal(12, code.Length);
        var user = await SignInBySmsAsync("13900000013");
        async Task<SceneCodeStatus> CheckAsync(string c) => (SceneCodeStatus)(int)(await CallAsync("MysteryCodesPublic/CheckSceneCode", new { code = c }))["status"];
        async Task<SceneCodeStatus> WriteOffAsync(string c) => (SceneCodeStatus)(int)await CallAsync("MysteryCodesApp/WriteOffSceneCode", new { input = new { sceneCode = c } }, user);

        // A fresh code waits for a scan.
        Assert.Equal(SceneCodeStatus.WaitingForScan, await CheckAsync(code));
        // A signed-in user's write-off returns Success, and the next check then reports Success.
        Assert.Equal(SceneCodeStatus.Success, await WriteOffAsync(code));
        Assert.Equal(SceneCodeStatus.Success, await CheckAsync(code));
        Assert.Equal(SceneCodeStatus.ScanFail, await CheckAsync("nope"));
        // An unknown code checks as ScanFail, and writing it off reports CodeHasBeenUse.
        Assert.Equal(SceneCodeStatus.CodeHasBeenUse, await WriteOffAsync("nope"));

        var expired = (string)await CallAsync("MysteryCodesPublic/GetSceneCode");
        await InScopeAsync(async sp =>
        {
            var row = await sp.GetRequiredService<IMysteryCodesRepository>().GetAsync(x => x.Code == expired);
            // A new scene code expires four to five minutes after it is issued.
            Assert.InRange(row.ExpirationDate, DateTime.Now.AddMinutes(4), DateTime.Now.AddMinutes(5));
            // Backdates the expiry by one second; the write-off below expects this change to be
            // stored and reports the expired code as CodeHasBeenUse.
            row.ExpirationDate = DateTime.Now.AddSeconds(-1);
        });
        Assert.Equal(SceneCodeStatus.CodeHasBeenUse, await WriteOffAsync(expired));
    }

    [Fact]
    public async Task Public_normal_codes_are_inserted_and_served_from_the_cache()
    {
        var created = await CallAsync("MysteryCodesPublic/InsertNormal", new { input = new { config = new[] { new { key = "k", value = "v" } }, expirationDate = DateTime.Now.AddDays(1) } });
        var code = (string)created["code"];
        // Codes from InsertNormal have type 0.
        Assert.Equal(0, (int)created["type"]);

        async Task<string> ValueAsync() => (string)(await CallAsync("MysteryCodesPublic/Get", new { code }))["config"][0]["value"];
        Assert.Equal("v", await ValueAsync());
        await InScopeAsync(sp => sp.GetRequiredService<IMysteryCodesRepository>().DeleteAsync(x => x.Code == code));
        // After the stored row is deleted, the value is still returned, so Get serves it from the
        // cache.
        Assert.Equal("v", await ValueAsync());
        // An unknown code is refused with 403.
        Assert.Equal(HttpStatusCode.Forbidden, await StatusAsync("MysteryCodesPublic/Get", new { code = "nope" }));
    }

    [Fact]
    public async Task Payment_channels_are_listed_by_keyword()
    {
        await InScopeAsync(sp => sp.GetRequiredService<IPaymentChannelsRepository>().InsertManyAsync(new[] { new PaymentChannels { Name = "WeChat Pay" }, new PaymentChannels { Name = "Alipay" } }));
        // Without signing in, the list answers 401.
        Assert.Equal(HttpStatusCode.Unauthorized, await StatusAsync("PaymentChannelsAdmin/GetList", new { input = new { keyword = "" } }));
        await SignInAdminAsync();
        Assert.Equal("Alipay,WeChat Pay", await NamesAsync("PaymentChannelsAdmin/GetList", new { keyword = "" }, sort: true));
        // An empty keyword lists both channels; li matches only Alipay.
        Assert.Equal("Alipay", await NamesAsync("PaymentChannelsAdmin/GetList", new { keyword = "li" }));
    }

    [Fact]
    public async Task Regions_are_listed_by_parent_level_and_keyword()
    {
        // Guangdong is level 1; Guangzhou and Shenzhen have ParentId 44 and Hangzhou ParentId 33,
        // all at level 2.
        await InScopeAsync(sp => sp.GetRequiredService<IRegionsRepository>().InsertManyAsync(new[] { new Regions { Name = "Guangdong", Level = 1 }, new Regions { Name = "Guangzhou", ParentId = 44, Level = 2 },
            new Regions { Name = "Shenzhen", ParentId = 44, Level = 2 }, new Regions { Name = "Hangzhou", ParentId = 33, Level = 2 } }));

        // parentId 0, level 0 and an empty keyword filter nothing, so all four regions are listed.
        Assert.Equal("Guangdong,Guangzhou,Hangzhou,Shenzhen", await NamesAsync("RegionsAdmin/GetList", new { parentId = 0, level = 0, keyword = "" }, sort: true));
        Assert.Equal("Guangzhou,Shenzhen", await NamesAsync("RegionsAdmin/GetList", new { parentId = 44 }, sort: true));
        Assert.Equal("Guangdong", await NamesAsync("RegionsAdmin/GetList", new { level = 1 }));
        Assert.Equal("Guangzhou,Hangzhou", await NamesAsync("RegionsPublic/GetList", new { keyword = "zhou" }, sort: true));
        // All three filters combine: parent 44, level 2 and keyword Shen leave only Shenzhen.
        Assert.Equal("Shenzhen", await NamesAsync("RegionsPublic/GetList", new { parentId = 44, level = 2, keyword = "Shen" }));
    }

    /// <summary>
    /// Inserts a config with fixed apiKey and secretKey and a config object holding mch, then
    /// returns the new id.
    /// </summary>
    private async Task<Guid> InsertConfigAsync(Guid siteId, string title, string code) => (Guid)(await CallAsync("ThirdPartyAppConfigsAdmin/Insert",
        new { input = new { siteId, title, code, apiKey = "key", secretKey = "secret", config = new { mch = "1" } } }))["id"];

    [Fact]
    public async Task Admin_inserts_updates_selects_and_pages_third_party_app_configs()
    {
        var siteId = Guid.NewGuid();
        var id = await InsertConfigAsync(siteId, "WeChat", "WeChat");
        await InsertConfigAsync(siteId, "Alipay", "Alipay");
        // Renames WeChat to WeChat MP and keeps its code.
        await CallAsync("ThirdPartyAppConfigsAdmin/Update", new { id, input = new { title = "WeChat MP", code = "WeChat" } });

        Assert.Equal("WeChat MP", (string)(await CallAsync("ThirdPartyAppConfigsAdmin/Select", new { id }))["title"]);
        // Selecting by site and code matches wechat to WeChat regardless of case.
        Assert.Equal(id, (Guid)(await CallAsync("ThirdPartyAppConfigsAdmin/Select", new { input = new { siteId, code = "wechat" } }))["id"]);
        // An empty code is refused with 403, and so is a request without siteId on the next line.
        Assert.Equal(HttpStatusCode.Forbidden, await StatusAsync("ThirdPartyAppConfigsAdmin/Select", new { input = new { siteId, code = "" } }));
        Assert.Equal(HttpStatusCode.Forbidden, await StatusAsync("ThirdPartyAppConfigsAdmin/Select", new { input = new { code = "WeChat" } }));
        // Page titles, sorted: Alipay, then WeChat MP.
        Assert.Equal("Alipay,WeChat MP", await NamesAsync("ThirdPartyAppConfigsAdmin/GetPage", new { }, "title", true));
        Assert.Equal("Alipay", await NamesAsync("ThirdPartyAppConfigsAdmin/GetPage", new { keyword = "Ali" }, "title"));
    }

    [Fact]
    public async Task App_selects_a_config_without_its_secret()
    {
        var siteId = Guid.NewGuid();
        await InsertConfigAsync(siteId, "WeChat", "WeChat");
        await InsertConfigAsync(siteId, "Alipay", "Alipay");

        var got = await CallAsync("ThirdPartyAppConfigsApp/Select", new { input = new { siteId, code = "ALIPAY" } });
        // The App select matches ALIPAY regardless of case and returns the title, the apiKey and
        // the config object.
        Assert.Equal(("Alipay", "key", "1"), ((string)got["title"], (string)got["apiKey"], (string)got["config"]["mch"]));
        // secretKey is absent from the App answer.
        Assert.Null(got["secretKey"]);
        // An unknown code returns JSON null rather than an error.
        Assert.Equal(JTokenType.Null, (await CallAsync("ThirdPartyAppConfigsApp/Select", new { input = new { siteId, code = "QQ" } })).Type);
    }
}
