/*
 * Exercises the application, client, client-version, agreement, navigation and payment endpoints
 * end to end through HTTP routes. Most tests start with ClientAsync, which signs the admin in and
 * creates one application and one web client. The returned ids feed later calls, so every record
 * hangs off that client. Routes take either an id with an optional input or a body wrapped as {
 * input }, which InputAsync builds; FailsAsync checks only the status code of a call expected to
 * be refused. A few tests write rows straight through repositories inside InScopeAsync to set up
 * data with chosen fields, such as payments with given statuses.
 */
using System.Net;
using static System.Net.HttpStatusCode;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.App.Dtos;
using QuaviNia.XTime.Site.Application.App.EnumPayments;

namespace QuaviNia.XTime.Site.Tests;

public class ApplicationTests : SiteTestBase
{
    /// <summary>
    /// Signs in as admin before inserting, so the rest of each test runs as admin. Returns the
    /// application id and the id of a client whose name and code are both "web" and whose config
    /// carries platformAppId wx1; later tests read these values back.
    /// </summary>
    private async Task<(string App, string Client)> ClientAsync()
    {
        await SignInAdminAsync();
        var app = Id(await InputAsync("ApplicationsAdmin/Insert", new { name = "Shop", code = "shop" }));
        // The client is inserted under the application just created, and its config is sent as a
        // nested object.
        return (app, Id(await InputAsync("ApplicationClientsAdmin/Insert", new { applicationId = app, name = "web", code = "web", config = new { platformAppId = "wx1" } })));
    }

    private async Task<string> SiteAsync() => Id(await InputAsync("SitesAdmin/Insert", new { name = "Site" }));

    /// <summary>A site navigation, or a host one without siteId.</summary>
    private async Task<string> NavAsync(string client, string title, string siteId = null, string parentId = null, int sort = 0, string permission = null, bool isShow = true, string code = null) =>
        Id(await InputAsync(siteId == null ? "NavigationsHost/Insert" : "NavigationsAdmin/InsertSite", new { applicationClientId = client, title, siteId, parentId, sort, permission, isShow, code }));

    /// <summary>
    /// status defaults to 0; in the version-check test, 2.0 is the only entry with status 0 and it
    /// never shows up among the newer releases.
    /// </summary>
    private async Task<string> VersionAsync(string client, string version, int status = 0) =>
        Id(await InputAsync("ApplicationClientVersionsAdmin/Insert", new { applicationClientId = client, version, status }));

    /// <summary>
    /// Checks only the status and ignores the body; a null client is handed on to PostAsync as it
    /// is.
    /// </summary>
    private async Task FailsAsync(HttpStatusCode status, string route, object body, HttpClient client = null) => Assert.Equal(status, (await PostAsync(route, body, client)).Status);

    /// <summary>
    /// Wraps the payload as { input } for routes whose parameter is named input.
    /// </summary>
    private Task<JToken> InputAsync(string route, object input) => CallAsync(route, new { input });

    /// <summary>
    /// Reads the id as a string, so it can be passed unchanged to later routes.
    /// </summary>
    private static string Id(JToken item) => (string)item["id"];

    /// <summary>
    /// Keeps the order the server returned, so asserts on the result also check ordering.
    /// </summary>
    private static string[] Titles(JToken items) => items.Select(x => (string)x["title"]).ToArray();

    [Fact]
    public async Task Admin_updates_and_gets_an_application()
    {
        var (app, _) = await ClientAsync();
        // Changes name, code and status together; the Get that follows checks all three, so code
        // moves from shop to shop2.
        await CallAsync("ApplicationsAdmin/Update", new { id = app, input = new { name = "Mall", code = "shop2", status = 1, sort = 3 } });
        var got = await CallAsync("ApplicationsAdmin/Get", new { id = app });
        Assert.Equal(("Mall", "shop2", 1), ((string)got["name"], (string)got["code"], (int)got["status"]));
        // An unknown application id answers 404, whereas the navigation routes below answer 403
        // for the same case.
        await FailsAsync(NotFound, "ApplicationsAdmin/Get", new { id = Guid.NewGuid() });
    }

    [Fact]
    public async Task Admin_keeps_clients_with_their_config_and_code()
    {
        var (app, client) = await ClientAsync();
        await InputAsync("ApplicationClientsAdmin/Insert", new { applicationId = app, name = "Android", code = "android" });
        // The update sends no code, yet the Get below still reads "web", so an omitted code leaves
        // the stored one in place.
        await CallAsync("ApplicationClientsAdmin/Update", new { id = client, input = new { name = "Web", config = new { platformAppId = "wx2" } } });
        var got = await CallAsync("ApplicationClientsAdmin/Get", new { id = client });
        // Two clients now belong to the application: web and the Android one inserted above, hence
        // totalCount 2.
        var page = await InputAsync("ApplicationClientsAdmin/GetPage", new { applicationId = app });
        Assert.Equal(("Web", "web", 2), ((string)got["name"], (string)got["code"], (int)page["totalCount"]));
        await InScopeAsync(async sp =>
        {
            // Reads the stored row directly: Config is held as a JSON string, so wx2 is checked
            // after deserializing it into ApplicationClientConfigDto.
            var stored = await sp.GetRequiredService<IApplicationClientsRepository>().GetAsync(Guid.Parse(client));
            Assert.Equal("wx2", JsonHelper.Deserialize<ApplicationClientConfigDto>(stored.Config).PlatformAppId);
        });
        await FailsAsync(NotFound, "ApplicationClientsAdmin/Get", new { id = Guid.NewGuid() });
    }

    [Fact]
    public async Task App_and_public_look_a_client_up()
    {
        var (_, client) = await ClientAsync();
        // The App route is checked on the code and the Public route on the name; both read "web"
        // because ClientAsync used it for both.
        Assert.Equal("web", (string)(await CallAsync("ApplicationClientsApp/Get", new { id = client }))["code"]);
        Assert.Equal("web", (string)(await CallAsync("ApplicationClientsPublic/Get", new { id = client }))["name"]);
        await FailsAsync(NotFound, "ApplicationClientsPublic/Get", new { id = Guid.NewGuid() });
    }

    [Fact]
    public async Task Admin_manages_client_versions()
    {
        var (_, client) = await ClientAsync();
        var first = await VersionAsync(client, "1.0");
        var second = await VersionAsync(client, "1.1", 1);
        // The Select below expects build 7 for version 1.0.7, so the build value is derived from
        // the version string on update.
        await CallAsync("ApplicationClientVersionsAdmin/Update", new { id = first, input = new { version = "1.0.7", synopsis = "fix" } });
        var got = await CallAsync("ApplicationClientVersionsAdmin/Select", new { id = first });
        Assert.Equal(("1.0.7", 7, "fix"), ((string)got["version"], (int)got["build"], (string)got["synopsis"]));
        await CallAsync("ApplicationClientVersionsAdmin/Delete", new { id = second });
        // With the second version deleted, only the first remains, so totalCount is 1.
        Assert.Equal(1, (int)(await InputAsync("ApplicationClientVersionsAdmin/GetPage", new { applicationClientId = client }))["totalCount"]);
        // Selecting a deleted version answers 403, not 404.
        await FailsAsync(Forbidden, "ApplicationClientVersionsAdmin/Select", new { id = second });
        // A version with a non-numeric part, such as 1.x, is refused with 403.
        await FailsAsync(Forbidden, "ApplicationClientVersionsAdmin/Insert", new { input = new { applicationClientId = client, version = "1.x" } });
    }

    [Fact]
    public async Task Version_check_lists_newer_releases_nearest_first()
    {
        var (_, client) = await ClientAsync();
        // Seeds five versions: 1.0, 1.10, 1.2 and 0.9 with status 1, and 2.0 with status 0.
        foreach (var (version, status) in new[] { ("1.0", 1), ("1.10", 1), ("1.2", 1), ("2.0", 0), ("0.9", 1) })
            await VersionAsync(client, version, status);
        var found = await InputAsync("ApplicationClientVersionsPublic/Select", new { applicationClientId = client, version = "1.0" });
        // From 1.0 the check returns 1.2 then 1.10, so parts are compared as numbers and 1.10
        // counts as newer than 1.2. The result leaves out 1.0 itself and the older 0.9, and 2.0,
        // the only status-0 entry, is absent too.
        Assert.Equal(new[] { "1.2", "1.10" }, found["newVersions"].Select(x => (string)x["version"]));
        var unknown = await InputAsync("ApplicationClientVersionsPublic/Select", new { applicationClientId = client, version = "9.9" });
        // A version the client does not know still gets an answer, with status 0 and an empty
        // synopsis rather than an error.
        Assert.Equal((0, ""), ((int)unknown["status"], (string)unknown["synopsis"]));
    }

    [Fact]
    public async Task Public_reads_agreements_by_id_and_by_code()
    {
        var (_, client) = await ClientAsync();
        var clientId = Guid.Parse(client);
        var ids = new List<Guid>();
        // Agreements are written through the repository, because the test only reads them back
        // through the public routes.
        await InScopeAsync(async sp =>
        {
            var repository = sp.GetRequiredService<IApplicationClientAgreementsRepository>();
            foreach (var code in new[] { "Privacy", "User" })
                ids.Add((await repository.InsertAsync(new ApplicationClientAgreements { ApplicationClientId = clientId, Code = code, Title = code + " terms" })).Id);
        });
        // ids follows insertion order, so ids[1] is the User agreement.
        Assert.Equal("User terms", (string)(await CallAsync("ApplicationClientAgreementsPublic/Get", new { id = ids[1] }))["title"]);
        // PRIVACY finds the row stored as Privacy, so the code lookup ignores case.
        Assert.Equal(ids[0], (Guid)(await InputAsync("ApplicationClientAgreementsPublic/Get", new { applicationClientId = client, code = "PRIVACY" }))["id"]);
        // An empty client id is refused with 403.
        await FailsAsync(Forbidden, "ApplicationClientAgreementsPublic/Get", new { input = new { applicationClientId = Guid.Empty, code = "privacy" } });
    }

    [Fact]
    public async Task Login_provider_key_joins_app_code_and_platform_app_id()
    {
        // The provider key is appCode followed directly by platformAppId: xtime plus wx1 gives
        // xtimewx1. Without platformAppId it is appCode alone.
        Assert.Equal("xtimewx1", (string)await InputAsync("AppLoginProvider/GetProvider", new { appCode = "xtime", platformAppId = "wx1" }));
        Assert.Equal("xtime", (string)await InputAsync("AppLoginProvider/GetProvider", new { appCode = "xtime" }));
    }

    [Fact]
    public async Task Admin_manages_site_navigations()
    {
        var (app, client) = await ClientAsync();
        var siteId = await SiteAsync();
        // Home has sort 2, and Child has sort 1 under Home; the page below lists Home before the
        // renamed child.
        var parent = await NavAsync(client, "Home", siteId, sort: 2);
        var child = await NavAsync(client, "Child", siteId, parent, 1);
        await CallAsync("NavigationsAdmin/Update", new { id = child, input = new { title = "About", parentId = parent } });
        var got = await CallAsync("NavigationsAdmin/Get", new { id = child });
        // applicationId is never sent on insert, yet Get returns the application that owns the
        // client.
        Assert.Equal(("About", app), ((string)got["title"], (string)got["applicationId"]));
        var page = await InputAsync("NavigationsAdmin/GetPage", new { siteId, applicationClientId = client });
        Assert.Equal(new[] { "Home", "About" }, Titles(page["items"]));
        // A navigation that still has a child cannot be deleted; once the child is gone, the same
        // delete succeeds.
        await FailsAsync(Forbidden, "NavigationsAdmin/Delete", new { id = parent });
        await CallAsync("NavigationsAdmin/Delete", new { id = child });
        await CallAsync("NavigationsAdmin/Delete", new { id = parent });
        // An unknown navigation id answers 403 here.
        await FailsAsync(Forbidden, "NavigationsAdmin/Get", new { id = Guid.NewGuid() });
    }

    [Fact]
    public async Task Moving_a_navigation_resorts_its_new_siblings()
    {
        var (_, client) = await ClientAsync();
        var siteId = await SiteAsync();
        var home = await NavAsync(client, "Home", siteId, sort: 2);
        await NavAsync(client, "Mine", siteId, sort: 1);
        // Before the move, the root holds Home (sort 2) and Mine (sort 1), listed from high sort
        // to low; Child starts under Home with sort 9.
        var child = await NavAsync(client, "Child", siteId, home, 9);
        var tree = await CallAsync("NavigationsAdmin/UpdateParentId", new { id = child, input = new { parentId = (Guid?)null, index = 1 } });
        // Moving Child to root index 1 places it between Home and Mine, and the siblings are
        // renumbered from three down: Home 3, Child 2, Mine 1.
        Assert.Equal(new[] { ("Home", 3), ("Child", 2), ("Mine", 1) }, tree.Select(x => ((string)x["title"], (int)x["sort"])));
        // The returned tree lists the root entries, and Child's parentId is now null.
        Assert.Null((string)tree[1]["parentId"]);
    }

    [Fact]
    public async Task Navigation_list_holds_entries_the_users_roles_may_see()
    {
        var (_, client) = await ClientAsync();
        var siteId = await SiteAsync();
        // Three entries: one with no permission, one needing Site.Admin.Applications, which the
        // admin holds, and one needing Not.Granted, which the admin lacks.
        foreach (var (title, permission) in new[] { ("Open", (string)null), ("App", "Site.Admin.Applications"), ("Closed", "Not.Granted") })
            await NavAsync(client, title, siteId, permission: permission);
        var list = await InputAsync("NavigationsAdmin/GetList", new { siteId, applicationClientId = client });
        // Both sides are ordered, so only which entries appear is checked, not their order.
        Assert.Equal(new[] { "Open", "App" }.Order(), Titles(list).Order());
        var user = await SignInBySmsAsync("13900000002");
        // A user signed in by SMS lacks permission for the route itself and gets 403 rather than a
        // shorter list.
        await FailsAsync(Forbidden, "NavigationsAdmin/GetList", new { input = new { siteId, applicationClientId = client } }, user);
    }

    [Fact]
    public async Task Host_manages_navigations_without_a_site()
    {
        var (_, client) = await ClientAsync();
        // A site navigation for the same client, used at the end to show that host routes do not
        // reach site entries.
        var siteNav = await NavAsync(client, "SitePage", await SiteAsync());
        var top = await NavAsync(client, "Desk", sort: 1);
        var other = await NavAsync(client, "Setup", sort: 2);
        // Setup is renamed System and moved under Desk.
        await CallAsync("NavigationsHost/Update", new { id = other, input = new { title = "System", parentId = top } });
        Assert.Equal(top, (string)(await CallAsync("NavigationsHost/Get", new { id = other }))["parentId"]);
        // The host page lists Desk then System, and the site entry is absent.
        Assert.Equal(new[] { "Desk", "System" }, Titles((await InputAsync("NavigationsHost/GetPage", new { applicationClientId = client }))["items"]));
        // The list also holds two entries, so the site entry is excluded there as well.
        Assert.Equal(2, (await InputAsync("NavigationsHost/GetList", new { applicationClientId = client })).Count());
        // Desk still has System as a child, so it cannot be deleted yet.
        await FailsAsync(Forbidden, "NavigationsHost/Delete", new { id = top });
        var tree = await CallAsync("NavigationsHost/UpdateParentId", new { id = other, input = new { parentId = (Guid?)null, index = 0 } });
        // Moving System to root index 0 puts it ahead of Desk; Desk then has no children and the
        // delete below succeeds.
        Assert.Equal(new[] { "System", "Desk" }, Titles(tree));
        await CallAsync("NavigationsHost/Delete", new { id = top });
        // The host Get refuses a site navigation with 403.
        await FailsAsync(Forbidden, "NavigationsHost/Get", new { id = siteNav });
    }

    [Fact]
    public async Task Public_page_lists_shown_children_by_parent_id_or_code()
    {
        var (_, client) = await ClientAsync();
        // The parent's code is Menu with a capital M, while the lookup below asks for menu.
        var menu = await NavAsync(client, "Menu", code: "Menu");
        foreach (var (title, isShow) in new[] { ("A", true), ("B", true), ("Hidden", false) })
            await NavAsync(client, title, parentId: menu, isShow: isShow);
        var byCode = await InputAsync("NavigationsPublic/GetPage", new { applicationClientId = client, parentCode = "menu" });
        // Children are found through the parent's code regardless of case, and the child with
        // isShow false is left out.
        Assert.Equal(new[] { "A", "B" }.Order(), Titles(byCode["items"]).Order());
        Assert.Equal(2, (int)(await InputAsync("NavigationsPublic/GetPage", new { applicationClientId = client, parentId = menu }))["totalCount"]);
        // An empty client id, with no parent given, is refused with 403.
        await FailsAsync(Forbidden, "NavigationsPublic/GetPage", new { input = new { applicationClientId = Guid.Empty } });
    }

    [Fact]
    public async Task Payments_page_holds_a_clients_successful_payments()
    {
        var (_, client) = await ClientAsync();
        var clientId = Guid.Parse(client);
        var ids = new List<Guid>();
        await InScopeAsync(async sp =>
        {
            var repository = sp.GetRequiredService<IPaymentsRepository>();
            // Four payments: two successful and one unpaid for this client, and one successful for
            // another client.
            foreach (var (owner, status) in new[] { (clientId, PayStatus.Success), (clientId, PayStatus.Success), (clientId, PayStatus.Unpaid), (Guid.NewGuid(), PayStatus.Success) })
                ids.Add((await repository.InsertAsync(new Payments { ClientId = owner, Status = status })).Id);
        });
        foreach (var service in new[] { "PaymentsAdmin", "PaymentsApp" })
        {
            // Both services count only this client's successful payments, which is 2 of the four.
            Assert.Equal(2, (int)(await InputAsync($"{service}/GetPage", new { applicationClientId = client }))["totalCount"]);
            // GetCreateOrderPayments finds the unpaid payment by id, so the status filter applies
            // to the page only.
            Assert.Equal(ids[2], (Guid)(await CallAsync($"{service}/GetCreateOrderPayments", new { id = ids[2] }))["id"]);
        }
        // The public route returns a payment that belongs to a different client.
        Assert.Equal(ids[3], (Guid)(await CallAsync("PaymentsPublic/GetCreateOrderPayments", new { id = ids[3] }))["id"]);
        // An unknown payment id is refused with 403.
        await FailsAsync(Forbidden, "PaymentsPublic/GetCreateOrderPayments", new { id = Guid.NewGuid() });
    }
}
