/*
 * Tests the user services: capital and points accounts and logs, login providers, and invitation
 * relationships. Each test signs in the admin and a second user by SMS and puts rows in through
 * repositories in a scope. It then calls routes either as the admin, through the default client,
 * or as the user, through the user's client. Pages and selects are checked to hold only the
 * caller's own data, and logs to carry their site and channel names, with a fixed name for a log
 * that has no channel. Relationship tests fetch invite codes from the code service and check the
 * inviter layers found through them.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Site.Enum.User;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.Tests;

public class UserTests : SiteTestBase
{
    /// <summary>
    /// Phone of the second user. The user signs in by SMS with it, and the user's id is then looked
    /// up by it.
    /// </summary>
    private const string UserPhone = "13900000002";

    /// <summary>Signs the admin in on Client and a second user by SMS; returns both ids and the user's client.</summary>
    private async Task<(Guid Admin, Guid User, HttpClient UserClient)> TwoUsersAsync()
    {
        // The login goes through the default client, so every later call made without a client
        // runs as the admin.
        var admin = (Guid)(await CallAsync("account/login", new { phone = AdminPhone, password = AdminPassword }))["id"];
        var userClient = await SignInBySmsAsync(UserPhone);
        var user = Guid.Empty;
        // The user id comes from the identity repository by phone, because the SMS sign-in hands
        // back only a client. A missing row would throw on .Id here.
        await InScopeAsync(async sp => user = (await sp.GetRequiredService<IIdentityUserRepository>().FirstOrDefaultAsync(u => u.PhoneNumber == UserPhone)).Id);
        return (admin, user, userClient);
    }

    /// <summary>Puts in a site "主站" with a channel "新闻"; returns their ids.</summary>
    private static async Task<(Guid Site, Guid Channel)> SiteAndChannelAsync(IServiceProvider sp)
    {
        // The site is inserted first so that the channel can point at its id. The names set here
        // are what the log pages later show as siteName and channelPageName.
        var site = await sp.GetRequiredService<ISitesRepository>().InsertAsync(new Sites { Name = "主站" });
        var channel = await sp.GetRequiredService<IChannelsRepository>().InsertAsync(new Channels { SiteId = site.Id, ChannelName = "新闻" });
        return (site.Id, channel.Id);
    }

    /// <summary>
    /// Business errors from these routes answer 403 with the code under error.code. The tuple takes
    /// the same shape PostAsync returns, so its result can be passed straight in.
    /// </summary>
    private static void AssertError(string code, (HttpStatusCode Status, JToken Body) answer)
    {
        Assert.Equal(HttpStatusCode.Forbidden, answer.Status);
        Assert.Equal(code, (string)answer.Body["error"]["code"]);
    }

    /// <summary>
    /// The admin has two capital logs and the user one. The admin's page counts two, with the site
    /// name on both: the log with a ChannelPageId shows the channel name and the other shows the
    /// no-channel name. The user's page holds only the 30 log, and a page past the end keeps
    /// totalCount 2 but has no items.
    /// </summary>
    [Fact]
    public async Task Capital_logs_page_holds_the_users_own_logs_with_site_and_channel_names()
    {
        var (admin, user, userClient) = await TwoUsersAsync();
        await InScopeAsync(async sp =>
        {
            var (site, channel) = await SiteAndChannelAsync(sp);
            var accounts = sp.GetRequiredService<IUserCapitalAccountsRepository>();
            var logs = sp.GetRequiredService<IUserCapitalLogsRepository>();
            var adminAccount = await accounts.InsertAsync(new UserCapitalAccounts { UserId = admin });
            var userAccount = await accounts.InsertAsync(new UserCapitalAccounts { UserId = user });
            await logs.InsertAsync(new UserCapitalLogs { AccountId = adminAccount.Id, SiteId = site, ChannelPageId = channel, CurrentCapital = 10 });
            await logs.InsertAsync(new UserCapitalLogs { AccountId = adminAccount.Id, SiteId = site, CurrentCapital = 20 });
            await logs.InsertAsync(new UserCapitalLogs { AccountId = userAccount.Id, SiteId = site, CurrentCapital = 30 });
        });

        var page = await CallAsync("UserCapitalLogs/GetPage", new { input = new { pageIndex = 1, pageSize = 10 } });
        Assert.Equal(2, (int)page["totalCount"]);
        // Sorting by capital puts the 10 log, which has the channel, before the 20 log, which has
        // none, so the expected names pair up with the rows.
        Assert.Equal(new[] { "新闻", "无" }, page["items"].OrderBy(i => (decimal)i["currentCapital"]).Select(i => (string)i["channelPageName"]));
        Assert.All(page["items"], i => Assert.Equal("主站", (string)i["siteName"]));

        var userPage = await CallAsync("UserCapitalLogs/GetPage", new { input = new { pageIndex = 1, pageSize = 10 } }, userClient);
        Assert.Equal(30m, (decimal)userPage["items"].Single()["currentCapital"]);

        // Page 3 of size 1 lies past both rows: items come back empty, but the count still covers
        // all of the caller's logs.
        var beyond = await CallAsync("UserCapitalLogs/GetPage", new { input = new { pageIndex = 3, pageSize = 1 } });
        Assert.Equal(2, (int)beyond["totalCount"]);
        Assert.Empty(beyond["items"]);
    }

    /// <summary>
    /// Admin paging shows every user's points account, not only the caller's, so the empty keyword
    /// returns both 5 and 7. The keyword is matched against the user name: "admin" finds only the
    /// admin's account, with userName admin, and "nobody" finds none.
    /// </summary>
    [Fact]
    public async Task Admin_pages_every_points_account_with_its_user_name_as_keyword()
    {
        var (admin, user, _) = await TwoUsersAsync();
        await InScopeAsync(async sp =>
        {
            var accounts = sp.GetRequiredService<IUserPointsAccountsRepository>();
            await accounts.InsertAsync(new UserPointsAccounts { UserId = admin, TotalPoints = 5 });
            await accounts.InsertAsync(new UserPointsAccounts { UserId = user, TotalPoints = 7 });
        });

        var all = await CallAsync("UserPointsAccountsAdmin/GetPage", new { input = new { keyword = "" } });
        Assert.Equal(new[] { 5m, 7m }, all["items"].Select(i => (decimal)i["totalPoints"]).OrderBy(p => p));

        var found = await CallAsync("UserPointsAccountsAdmin/GetPage", new { input = new { keyword = "admin" } });
        Assert.Equal(admin, (Guid)found["items"].Single()["userId"]);
        Assert.Equal("admin", (string)found["items"].Single()["userName"]);

        var none = await CallAsync("UserPointsAccountsAdmin/GetPage", new { input = new { keyword = "nobody" } });
        Assert.Equal(0, (int)none["totalCount"]);
    }

    /// <summary>
    /// SelectCurrent returns the caller's own account, here the admin's with NormalPoints 3. The
    /// user has no account, so the same call from the user's client is refused with
    /// Site:DataNotExistsError rather than answered with null.
    /// </summary>
    [Fact]
    public async Task Current_points_account_is_the_users_own_and_missing_is_refused()
    {
        var (admin, _, userClient) = await TwoUsersAsync();
        await InScopeAsync(sp => sp.GetRequiredService<IUserPointsAccountsRepository>().InsertAsync(new UserPointsAccounts { UserId = admin, NormalPoints = 3 }));

        var account = await CallAsync("UserPointsAccountsApp/SelectCurrent");
        Assert.Equal(admin, (Guid)account["userId"]);
        Assert.Equal(3m, (decimal)account["normalPoints"]);

        AssertError("Site:DataNotExistsError", await PostAsync("UserPointsAccountsApp/SelectCurrent", null, userClient));
    }

    /// <summary>
    /// Same shape as the capital test, with points instead. Each caller sees only the log of their
    /// own account, and the user's log, having no ChannelPageId, shows the no-channel name.
    /// </summary>
    [Fact]
    public async Task Points_logs_page_holds_the_users_own_logs_with_site_and_channel_names()
    {
        var (admin, user, userClient) = await TwoUsersAsync();
        await InScopeAsync(async sp =>
        {
            var (site, channel) = await SiteAndChannelAsync(sp);
            var accounts = sp.GetRequiredService<IUserPointsAccountsRepository>();
            var logs = sp.GetRequiredService<IUserPointsLogsRepository>();
            var adminAccount = await accounts.InsertAsync(new UserPointsAccounts { UserId = admin });
            var userAccount = await accounts.InsertAsync(new UserPointsAccounts { UserId = user });
            await logs.InsertAsync(new UserPointsLogs { AccountId = adminAccount.Id, SiteId = site, ChannelPageId = channel, CurrentPoints = 1 });
            await logs.InsertAsync(new UserPointsLogs { AccountId = userAccount.Id, SiteId = site, CurrentPoints = 2 });
        });

        var page = await CallAsync("UserPointsLogs/GetPage", new { input = new { pageIndex = 1, pageSize = 10 } });
        var item = page["items"].Single();
        Assert.Equal((1m, "主站", "新闻"), ((decimal)item["currentPoints"], (string)item["siteName"], (string)item["channelPageName"]));

        var userItem = (await CallAsync("UserPointsLogs/GetPage", new { input = new { pageIndex = 1, pageSize = 10 } }, userClient))["items"].Single();
        Assert.Equal((2m, "无"), ((decimal)userItem["currentPoints"], (string)userItem["channelPageName"]));
    }

    /// <summary>
    /// A provider row is keyed by user and application client. The admin finds its own row by
    /// applicationClientId. The user gets Site:DataNotExistsError for the same client, and an empty
    /// Guid is refused as Site:ParameterValueError.
    /// </summary>
    [Fact]
    public async Task Login_provider_is_the_users_own_for_the_client()
    {
        var (admin, _, userClient) = await TwoUsersAsync();
        var applicationClientId = Guid.NewGuid();
        // This entity takes its id through the constructor, unlike the other entities inserted in
        // these tests.
        await InScopeAsync(sp => sp.GetRequiredService<IUserLoginProvidersRepository>().InsertAsync(new UserLoginProviders(Guid.NewGuid()) { UserId = admin, ApplicationClientId = applicationClientId }));

        var provider = await CallAsync("UserLoginProviders/Select", new { applicationClientId });
        Assert.Equal((admin, applicationClientId), ((Guid)provider["userId"], (Guid)provider["applicationClientId"]));

        AssertError("Site:DataNotExistsError", await PostAsync("UserLoginProviders/Select", new { applicationClientId }, userClient));
        AssertError("Site:ParameterValueError", await PostAsync("UserLoginProviders/Select", new { applicationClientId = Guid.Empty }));
    }

    /// <summary>
    /// The admin's current code is fetched, and the user inserts a relationship naming it. The
    /// service fills inviterId with the admin and sets layer 1. The admin's page holds that row,
    /// the user's page is empty because it lists whom the caller invited, and an unknown code is
    /// refused with Site:DataNotExistsError.
    /// </summary>
    [Fact]
    public async Task A_user_joins_by_the_inviters_code_and_the_inviter_pages_the_invited()
    {
        var (admin, user, userClient) = await TwoUsersAsync();
        var code = (string)(await CallAsync("MysteryCodesApp/GetCurrentUserCode"))["code"];

        var created = await CallAsync("UserRelationshipsApp/Insert", new { input = new { userId = user, inviterCode = code, status = UserRelationshipStatus.Normal } }, userClient);
        Assert.Equal((user, admin, 1), ((Guid)created["userId"], (Guid)created["inviterId"], (int)created["layer"]));

        var page = await CallAsync("UserRelationshipsApp/GetPage", new { input = new { pageIndex = 1, pageSize = 10 } });
        Assert.Equal((string)created["id"], (string)page["items"].Single()["id"]);
        Assert.Equal(0, (int)(await CallAsync("UserRelationshipsApp/GetPage", new { input = new { pageIndex = 1, pageSize = 10 } }, userClient))["totalCount"]);

        AssertError("Site:DataNotExistsError", await PostAsync("UserRelationshipsApp/Insert", new { input = new { userId = user, inviterCode = "nocode", status = 1 } }, userClient));
    }

    /// <summary>
    /// A stored relation makes the admin the layer-1 inviter of the user. Selecting with the user's
    /// code for a newcomer returns the chain the newcomer would join: the user at layer 1, then the
    /// admin at layer 2. With an empty code, the stored relations of the given user come back
    /// instead. A code paired with an empty user id yields none.
    /// </summary>
    [Fact]
    public async Task Admin_selects_layer_one_and_two_inviters_by_code_else_the_stored_relations()
    {
        var (admin, user, userClient) = await TwoUsersAsync();
        var userCode = (string)(await CallAsync("MysteryCodesApp/GetCurrentUserCode", null, userClient))["code"];
        await InScopeAsync(sp => sp.GetRequiredService<IUserRelationshipsRepository>().InsertAsync(new UserRelationships { UserId = user, InviterId = admin, Layer = 1, Status = UserRelationshipStatus.Normal }));
        var newcomer = Guid.NewGuid();

        var byCode = await CallAsync("UserRelationshipsAdmin/Select", new { inviterCode = userCode, userId = newcomer });
        // The order matters: the direct inviter comes first, then the inviter's own inviter one
        // layer up.
        Assert.Equal(new[] { (user, 1), (admin, 2) }, byCode.Select(r => ((Guid)r["inviterId"], (int)r["layer"])));

        var stored = await CallAsync("UserRelationshipsAdmin/Select", new { inviterCode = "", userId = user });
        Assert.Equal((admin, 1), ((Guid)stored.Single()["inviterId"], (int)stored.Single()["layer"]));

        Assert.Empty(await CallAsync("UserRelationshipsAdmin/Select", new { inviterCode = userCode, userId = Guid.Empty }));
    }

    /// <summary>
    /// A code made by the public service with a config key of its own names no user, so inserting a
    /// relation with it is refused as Site:ParameterValueError. A disabled relation from the user
    /// to the admin is not followed. Selecting by the user's code gives only the user at layer 1,
    /// and the user's stored relations come back empty.
    /// </summary>
    [Fact]
    public async Task Relations_need_a_code_naming_a_user_and_disabled_ones_are_not_followed()
    {
        var (admin, user, userClient) = await TwoUsersAsync();
        var foreign = (string)(await CallAsync("MysteryCodesPublic/InsertNormal", new { input = new { config = new[] { new { key = "Other", value = "x" } }, expirationDate = DateTime.Now.AddDays(1) } }))["code"];
        AssertError("Site:ParameterValueError", await PostAsync("UserRelationshipsApp/Insert", new { input = new { userId = user, inviterCode = foreign, status = 1 } }, userClient));

        var userCode = (string)(await CallAsync("MysteryCodesApp/GetCurrentUserCode", null, userClient))["code"];
        await InScopeAsync(sp => sp.GetRequiredService<IUserRelationshipsRepository>().InsertAsync(new UserRelationships { UserId = user, InviterId = admin, Layer = 1, Status = UserRelationshipStatus.Disabled }));

        Assert.Single(await CallAsync("UserRelationshipsAdmin/Select", new { inviterCode = userCode, userId = Guid.NewGuid() }));
        Assert.Empty(await CallAsync("UserRelationshipsAdmin/Select", new { inviterCode = "", userId = user }));
    }
}
