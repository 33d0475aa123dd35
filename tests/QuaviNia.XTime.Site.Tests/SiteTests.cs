/*
 * Exercises the site module's HTTP services end to end: admin services for sites, channels and
 * brands, and the app and public read services for channels, brands and categories. Each test
 * signs the admin in through the base class. It puts rows in through admin routes or straight
 * through repositories in a service scope, then checks both the JSON answers and what was stored.
 * Refusals are checked by HTTP status and, where the response carries one, by the code under
 * error.code. The last tests show that anonymous callers get 401, and that a host whose first
 * configured module has another code refuses site and channel writes.
 */
using System.Net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Site;

namespace QuaviNia.XTime.Site.Tests;

public class SiteTests : SiteTestBase
{
    /// <summary>
    /// Module code given to every channel inserted here. The channel tests read it back as
    /// moduleCode, and the last test sends it to a host configured for a different module.
    /// </summary>
    private const string Module = "XTime.Site";

    /// <summary>
    /// Reads the id property as a string. Answers carry ids as strings, so comparisons against
    /// stored Guids parse them first with Guid.Parse(Id(x)).
    /// </summary>
    private static string Id(JToken json) => (string)json["id"];

    /// <summary>
    /// Runs a read against services from a fresh DI scope on the test server's root provider, so
    /// repositories resolved here see the rows the HTTP calls stored. The scope is disposed once
    /// the awaited read ends, so the read must finish inside the delegate.
    /// </summary>
    private async Task<T> InScopeGetAsync<T>(Func<IServiceProvider, Task<T>> read)
    {
        using var scope = Factory.Services.CreateScope();
        return await read(scope.ServiceProvider);
    }

    /// <summary>
    /// Posts the body and asserts the HTTP status. Passing null for code skips the error-code
    /// check; the NotFound and Unauthorized cases use this because they are checked by status
    /// alone.
    /// </summary>
    private async Task AssertRefusedAsync(HttpStatusCode status, string code, string route, object body)
    {
        var (actual, json) = await PostAsync(route, body);
        Assert.Equal(status, actual);
        if (code != null) Assert.Equal(code, (string)json["error"]["code"]);
    }

    /// <summary>
    /// Paging routes take their filter wrapped as { input }, while Get and Delete take id at the
    /// top level and Update takes both id and input.
    /// </summary>
    private async Task<JToken> PageAsync(string route, object input) => await CallAsync(route, new { input });

    /// <summary>
    /// Inserts a channel of this module whose config holds size 3, which the app and public test
    /// reads back out of the config string. Code defaults to "c", so channels in one test share a
    /// code unless one is given.
    /// </summary>
    private Task<JToken> InsertChannelAsync(Guid siteId, string title, string code = "c") =>
        CallAsync("ChannelsAdmin/Insert", new { input = new { siteId, code, title, moduleCode = Module, config = new { size = 3 }, sort = 1 } });

    /// <summary>Puts in the application client "admin" that the module's navigations name.</summary>
    private async Task<JToken> InsertAdminClientAsync()
    {
        // The application gets a random site id that no test reads. Only the client with code
        // "admin" matters: the navigations written for a new site or channel are checked to carry
        // this client's id, so it must exist before those inserts.
        var app = await CallAsync("ApplicationsAdmin/Insert", new { input = new { siteId = Guid.NewGuid(), name = "后台", code = "admin" } });
        return await CallAsync("ApplicationClientsAdmin/Insert", new { input = new { applicationId = Id(app), name = "后台", code = "admin" } });
    }

    /// <summary>
    /// Initial is the first character of the name, so "Apple" gives "A". Categories is a params
    /// array, so calling with none gives a brand without category links.
    /// </summary>
    private Task<JToken> InsertBrandAsync(Guid channelId, string name, int status, int sort, params Guid[] categories) =>
        CallAsync("BrandsAdmin/Insert", new { input = new { channelId, name, initial = name[..1], status, sort, categories } });

    /// <summary>
    /// Inserting site Alpha writes two navigations for it, a root and one child under it, both tied
    /// to the admin client. Status 1 filters down to Beta, keyword "Gam" finds Alpha by its updated
    /// name, and page 2 of size 1 still reports totalCount 2 with one item. A missing id answers
    /// 404 on Get but 403 with Site:DataNotExistsError on Update.
    /// </summary>
    [Fact]
    public async Task Sites_admin_inserts_with_navigations_updates_gets_and_pages()
    {
        await SignInAdminAsync();
        var client = await InsertAdminClientAsync();
        var alpha = await CallAsync("SitesAdmin/Insert", new { input = new { name = "Alpha", code = "a", status = 0, sort = 1 } });
        await CallAsync("SitesAdmin/Insert", new { input = new { name = "Beta", code = "b", status = 1, sort = 2 } });

        var navs = await InScopeGetAsync(sp => sp.GetRequiredService<INavigationsRepository>().GetListAsync(x => x.SiteId == Guid.Parse(Id(alpha))));
        Assert.Equal(2, navs.Count);
        Assert.All(navs, n => Assert.Equal(Guid.Parse(Id(client)), n.ApplicationClientId));
        // Each Single call also asserts there is exactly one root and one child, and the child's
        // ParentId must be the root's id.
        Assert.Equal(navs.Single(n => n.ParentId == null).Id, navs.Single(n => n.ParentId != null).ParentId);

        var updated = await CallAsync("SitesAdmin/Update", new { id = Id(alpha), input = new { name = "Gamma", code = "g", status = 0 } });
        Assert.Equal("Gamma", (string)updated["name"]);
        // Reading back through Get shows the new code was stored, not just echoed by Update.
        Assert.Equal("g", (string)(await CallAsync("SitesAdmin/Get", new { id = Id(alpha) }))["code"]);

        Assert.Equal("Beta", (string)(await PageAsync("SitesAdmin/GetPage", new { status = 1 }))["items"].Single()["name"]);
        Assert.Equal(Id(alpha), Id((await PageAsync("SitesAdmin/GetPage", new { keyword = "Gam" }))["items"].Single()));
        // An empty keyword matches both sites, so with pageSize 1 the second page holds exactly
        // one of them while totalCount stays 2.
        var second = await PageAsync("SitesAdmin/GetPage", new { keyword = "", pageIndex = 2, pageSize = 1 });
        Assert.Equal(2, (int)second["totalCount"]);
        Assert.Single(second["items"]);

        await AssertRefusedAsync(HttpStatusCode.NotFound, null, "SitesAdmin/Get", new { id = Guid.NewGuid() });
        await AssertRefusedAsync(HttpStatusCode.Forbidden, "Site:DataNotExistsError", "SitesAdmin/Update", new { id = Guid.NewGuid(), input = new { name = "x" } });
    }

    /// <summary>
    /// Two channels on one site and one on another. The shared site gets four navigations, two per
    /// channel, and paging by siteId counts only its own two channels. The title sent in the input
    /// is stored as ChannelName on the entity. After Delete, Get answers 404, while Update of an
    /// unknown id answers 403 with Site:DataNotExistsError.
    /// </summary>
    [Fact]
    public async Task Channels_admin_inserts_updates_gets_pages_and_deletes()
    {
        await SignInAdminAsync();
        await InsertAdminClientAsync();
        var siteId = Guid.NewGuid();
        var news = await InsertChannelAsync(siteId, "新闻");
        var shop = await InsertChannelAsync(siteId, "商城");
        await InsertChannelAsync(Guid.NewGuid(), "别站");
        // The module's navigations of each channel go to the channel's site.
        Assert.Equal(4, (await InScopeGetAsync(sp => sp.GetRequiredService<INavigationsRepository>().GetListAsync(x => x.SiteId == siteId))).Count);

        var updated = await CallAsync("ChannelsAdmin/Update", new { id = Id(news), input = new { code = "n", title = "要闻" } });
        Assert.Equal("要闻", (string)updated["title"]);
        var got = await CallAsync("ChannelsAdmin/Get", new { id = Id(news) });
        Assert.Equal("n", (string)got["code"]);
        Assert.Equal(Module, (string)got["moduleCode"]);
        // Reads the entity straight from the repository to show that the DTO's title maps to
        // ChannelName.
        var stored = await InScopeGetAsync(sp => sp.GetRequiredService<IChannelsRepository>().GetAsync(Guid.Parse(Id(news))));
        Assert.Equal("要闻", stored.ChannelName);

        Assert.Equal(2, (int)(await PageAsync("ChannelsAdmin/GetPage", new { siteId, keyword = "" }))["totalCount"]);
        // The keyword matches only the shop channel, because the news channel was renamed above
        // and no longer shares that character.
        Assert.Equal(Id(shop), Id((await PageAsync("ChannelsAdmin/GetPage", new { siteId, keyword = "商" }))["items"].Single()));

        Assert.True((bool)(await CallAsync("ChannelsAdmin/Delete", new { id = Id(shop) }))["result"]);
        await AssertRefusedAsync(HttpStatusCode.NotFound, null, "ChannelsAdmin/Get", new { id = Id(shop) });
        await AssertRefusedAsync(HttpStatusCode.Forbidden, "Site:DataNotExistsError", "ChannelsAdmin/Update", new { id = Guid.NewGuid(), input = new { title = "x" } });
    }

    /// <summary>
    /// The same channel is read through the app and the public Get route. Config comes back as a
    /// JSON string that must be parsed again, and its size of 3 is what InsertChannelAsync stored.
    /// The second channel is there so that a wrong id would return the wrong title, and both routes
    /// answer 404 for an unknown id.
    /// </summary>
    [Fact]
    public async Task Channel_is_viewed_through_app_and_public()
    {
        await SignInAdminAsync();
        var news = await InsertChannelAsync(Guid.NewGuid(), "新闻");
        await InsertChannelAsync(Guid.NewGuid(), "商城");

        foreach (var route in new[] { "ChannelsApp/Get", "ChannelsPublic/Get" })
        {
            var got = await CallAsync(route, new { id = Id(news) });
            Assert.Equal("新闻", (string)got["title"]);
            Assert.Equal(3, (int)JObject.Parse((string)got["config"])["size"]);
            await AssertRefusedAsync(HttpStatusCode.NotFound, null, route, new { id = Guid.NewGuid() });
        }
    }

    /// <summary>
    /// Apple is inserted linked to c1 and c2, and Update replaces those links with c3 alone rather
    /// than adding to them. Paging within the channel filters by status, by initial and by a
    /// keyword that matches only the updated name; Acer, in another channel, never counts. Unlike
    /// sites and channels, a deleted or missing brand answers 403 Site:DataNotExistsError even on
    /// Get.
    /// </summary>
    [Fact]
    public async Task Brands_admin_links_categories_updates_gets_pages_and_deletes()
    {
        await SignInAdminAsync();
        var channelId = Guid.NewGuid();
        var (c1, c2, c3) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        var apple = await InsertBrandAsync(channelId, "Apple", 0, 1, c1, c2);
        var bose = await InsertBrandAsync(channelId, "Bose", 1, 2);
        await InsertBrandAsync(Guid.NewGuid(), "Acer", 0, 3);
        Assert.Equal(2, apple["categories"].Count());

        // Local helper that reads Apple's category links from the repository, sorted so the
        // comparison does not depend on storage order.
        Task<List<Guid>> LinksAsync() => InScopeGetAsync(async sp => (await sp.GetRequiredService<IBrandCategoriesRepository>()
            .GetListAsync(x => x.BrandId == Guid.Parse(Id(apple)))).Select(x => x.CategoryId).OrderBy(x => x).ToList());
        Assert.Equal(new[] { c1, c2 }.OrderBy(x => x), await LinksAsync());

        await CallAsync("BrandsAdmin/Update", new { id = Id(apple), input = new { name = "Apple Inc", initial = "A", categories = new[] { c3 } } });
        Assert.Equal(new[] { c3 }, await LinksAsync());
        Assert.Equal("Apple Inc", (string)(await CallAsync("BrandsAdmin/Get", new { id = Id(apple) }))["name"]);

        Assert.Equal(2, (int)(await PageAsync("BrandsAdmin/GetPage", new { channelId, keyword = "" }))["totalCount"]);
        Assert.Equal(Id(bose), Id((await PageAsync("BrandsAdmin/GetPage", new { channelId, status = 1 }))["items"].Single()));
        Assert.Equal(Id(apple), Id((await PageAsync("BrandsAdmin/GetPage", new { channelId, initial = "A" }))["items"].Single()));
        Assert.Equal(Id(apple), Id((await PageAsync("BrandsAdmin/GetPage", new { channelId, keyword = "Inc" }))["items"].Single()));

        await CallAsync("BrandsAdmin/Delete", new { id = Id(bose) });
        await AssertRefusedAsync(HttpStatusCode.Forbidden, "Site:DataNotExistsError", "BrandsAdmin/Get", new { id = Id(bose) });
        await AssertRefusedAsync(HttpStatusCode.Forbidden, "Site:DataNotExistsError", "BrandsAdmin/Update", new { id = Guid.NewGuid(), input = new { name = "x" } });
    }

    /// <summary>
    /// Only status-0 brands of the channel are listed, highest sort first: High (5) comes before
    /// Low (1). Off is left out by its status 1 despite its sort of 9, and Other by its channel, so
    /// totalCount is 2. Get finds High by id, and an unknown id answers 403
    /// Site:DataNotExistsError.
    /// </summary>
    [Fact]
    public async Task Brands_public_lists_normal_brands_of_a_channel_highest_sort_first()
    {
        await SignInAdminAsync();
        var channelId = Guid.NewGuid();
        await InsertBrandAsync(channelId, "Low", 0, 1);
        var high = await InsertBrandAsync(channelId, "High", 0, 5);
        await InsertBrandAsync(channelId, "Off", 1, 9);
        await InsertBrandAsync(Guid.NewGuid(), "Other", 0, 7);

        var page = await PageAsync("BrandsPublic/GetPage", new { channelId });
        Assert.Equal(new[] { "High", "Low" }, page["items"].Select(x => (string)x["name"]));
        Assert.Equal(2, (int)page["totalCount"]);
        Assert.Equal("High", (string)(await CallAsync("BrandsPublic/Get", new { id = Id(high) }))["name"]);
        await AssertRefusedAsync(HttpStatusCode.Forbidden, "Site:DataNotExistsError", "BrandsPublic/Get", new { id = Guid.NewGuid() });
    }

    /// <summary>
    /// Rows go straight into the repositories in one scope: phones at the top of the channel, parts
    /// under phones, and a third category in another channel. Paging by channel counts two, while
    /// keyword and parentId each narrow the page to parts. Select returns the category with its
    /// channel nested, JSON null for an unknown id, and 403 Site:ParameterValueError for an empty
    /// Guid.
    /// </summary>
    [Fact]
    public async Task Categories_public_pages_one_channel_and_selects_with_its_channel()
    {
        var channel = new Channels { Title = "文章" };
        Categories phones = new() { Title = "手机" }, parts = new() { Title = "配件" };
        await InScopeAsync(async sp =>
        {
            await sp.GetRequiredService<IChannelsRepository>().InsertAsync(channel);
            var categories = sp.GetRequiredService<ICategoriesRepository>();
            // The ids are read only after the inserts before them, in this order, so each category
            // points at a stored channel and parts points at a stored parent.
            phones.ChannelId = parts.ChannelId = channel.Id;
            await categories.InsertAsync(phones);
            parts.ParentId = phones.Id;
            await categories.InsertAsync(parts);
            await categories.InsertAsync(new Categories { Title = "别的", ChannelId = Guid.NewGuid() });
        });

        Assert.Equal(2, (int)(await PageAsync("CategoriesPublic/GetPage", new { channelId = channel.Id, keyword = "" }))["totalCount"]);
        Assert.Equal("配件", (string)(await PageAsync("CategoriesPublic/GetPage", new { channelId = channel.Id, keyword = "配" }))["items"].Single()["title"]);
        Assert.Equal(parts.Id.ToString(), Id((await PageAsync("CategoriesPublic/GetPage", new { channelId = channel.Id, parentId = phones.Id }))["items"].Single()));

        var selected = await CallAsync("CategoriesPublic/Select", new { id = parts.Id });
        Assert.Equal("配件", (string)selected["title"]);
        Assert.Equal(channel.Id.ToString(), Id(selected["channel"]));
        Assert.Equal("文章", (string)selected["channel"]["title"]);
        Assert.Equal(JTokenType.Null, (await CallAsync("CategoriesPublic/Select", new { id = Guid.NewGuid() })).Type);
        await AssertRefusedAsync(HttpStatusCode.Forbidden, "Site:ParameterValueError", "CategoriesPublic/Select", new { id = Guid.Empty });
    }

    /// <summary>
    /// No sign-in happens in this test, so both admin page routes answer 401.
    /// </summary>
    [Fact]
    public async Task Admin_services_refuse_anonymous_callers()
    {
        await AssertRefusedAsync(HttpStatusCode.Unauthorized, null, "SitesAdmin/GetPage", new { input = new { } });
        await AssertRefusedAsync(HttpStatusCode.Unauthorized, null, "BrandsAdmin/GetPage", new { input = new { } });
    }

    /// <summary>
    /// A second host is built from the factory with the first module's code set to Other. On it,
    /// site insert fails with Site:PermissionExceededError and channel insert for this module fails
    /// with Site:NoPermissionUseThisFeatureModuleError, both as 403.
    /// </summary>
    [Fact]
    public async Task Without_the_module_sites_and_channels_are_refused()
    {
        // The derived factory is disposed when the test ends. Sign-in and the calls go through its
        // own client, so the base Client and its host are left untouched.
        using var other = Factory.WithWebHostBuilder(b => b.UseSetting("Modules:0:Code", "Other"));
        var client = await SignInAdminAsync(other.CreateClient());
        var (status, json) = await PostAsync("SitesAdmin/Insert", new { input = new { name = "A" } }, client);
        Assert.Equal((HttpStatusCode.Forbidden, "Site:PermissionExceededError"), (status, (string)json["error"]["code"]));
        (status, json) = await PostAsync("ChannelsAdmin/Insert", new { input = new { siteId = Guid.NewGuid(), title = "A", moduleCode = Module } }, client);
        Assert.Equal((HttpStatusCode.Forbidden, "Site:NoPermissionUseThisFeatureModuleError"), (status, (string)json["error"]["code"]));
    }
}
