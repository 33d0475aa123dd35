/*
 * Tests sign-in and account behaviour: SMS verification codes, sign-in by SMS code or by phone and
 * password, building claims principals, linking external logins, password changes and deleted
 * users. AskCodeAsync requests a code through the SMS route and reads it back from the message
 * recorded in SmsClient.SentMessages for that number. LoginAsync and LoginSmsAsync post to the
 * account routes on a new client from Factory unless one is passed, so a test chooses whether the
 * call carries an existing sign-in. Some tests find or change users directly through the identity
 * repositories inside a scope.
 */
using System.Net;
using System.Security.Claims;
using UserLoginInfo = Microsoft.AspNetCore.Identity.UserLoginInfo;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Grant;
using QuaviNia.XTime.Site.User;
using Volo.Abp.Caching;
using Volo.Abp.Data;
using Volo.Abp.Identity;
using Volo.Abp.Security.Claims;
using SmsClient = AlibabaCloud.SDK.Dysmsapi20170525.Client;

namespace QuaviNia.XTime.Site.Tests;

public class IdentityTests : SiteTestBase
{
    private async Task<string> AskCodeAsync(string phone, HttpClient client = null)
    {
        await CallAsync("SMSPublic/GetVerificationCode", new { input = new { mobile = phone } }, client);
        // TemplateParam is a JSON object whose code field holds the verification code; Last picks
        // the newest message for this number, so earlier codes are ignored.
        return (string)JObject.Parse(SmsClient.SentMessages.Last(m => m.PhoneNumbers == phone).TemplateParam)["code"];
    }

    private Task<(HttpStatusCode Status, JToken Body)> LoginAsync(string phone, string password, HttpClient client = null)
        => PostAsync("account/login", new { phone, password }, client ?? Factory.CreateClient());

    private Task<(HttpStatusCode Status, JToken Body)> LoginSmsAsync(string phone, string code, string password = "", HttpClient client = null)
        => PostAsync("account/login-sms", new { phone, code, inviter = "", password }, client ?? Factory.CreateClient());

    private async Task<IdentityUser> FindUserAsync(IServiceProvider sp, string phone)
        => await sp.GetRequiredService<IIdentityUserRepository>().FirstOrDefaultAsync(u => u.PhoneNumber == phone);

    [Fact]
    public async Task A_verification_code_is_cached_for_the_number_and_sent()
    {
        const string phone = "13700000001";
        var code = await AskCodeAsync(phone);

        var sent = SmsClient.SentMessages.Last(m => m.PhoneNumbers == phone);
        Assert.Matches("^\\d{4}$", code);
        Assert.Equal("SMS_TEMPLATE_CODE", sent.TemplateCode);
        using var scope = Factory.Services.CreateScope();
        // The code is four digits, sent with template SMS_TEMPLATE_CODE and cached under
        // Mobile_Verification_Code_ followed by the number.
        Assert.Equal(code, await scope.ServiceProvider.GetRequiredService<IDistributedCache<string>>().GetAsync($"Mobile_Verification_Code_{phone}"));
    }

    [Fact]
    public async Task Sign_in_by_sms_makes_the_user_once_and_refuses_a_wrong_or_reused_code()
    {
        const string phone = "13700000002";
        var roleId = Guid.NewGuid();
        // A default role, which the user made by SMS sign-in is expected to receive.
        await InScopeAsync(sp => sp.GetRequiredService<IIdentityRoleRepository>().InsertAsync(new IdentityRole(roleId, "member") { IsDefault = true }));
        var code = await AskCodeAsync(phone);

        // Appending 0 makes a wrong code, which is refused with 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await LoginSmsAsync(phone, code + "0")).Status);
        var (status, body) = await LoginSmsAsync(phone, code, "Pass1");
        Assert.Equal(HttpStatusCode.OK, status);
        // The same code used a second time is refused, so a code works only once.
        Assert.Equal(HttpStatusCode.Unauthorized, (await LoginSmsAsync(phone, code)).Status);

        await InScopeAsync(async sp =>
        {
            var user = await FindUserAsync(sp, phone);
            Assert.Equal((string)body["id"], user.Id.ToString());
            Assert.True(user.PhoneNumberConfirmed);
            Assert.Equal(roleId, Assert.Single(user.Roles).RoleId);
            // The user is made with the number confirmed, the default role as its only role, and
            // UnionId set to its own id.
            Assert.Equal(user.Id.ToString(), user.ExtraProperties["UnionId"]);
        });
        // The password given at SMS sign-up works for password sign-in.
        Assert.Equal(HttpStatusCode.OK, (await LoginAsync(phone, "Pass1")).Status);

        const string blank = "13700000003";
        var (refused, refusedBody) = await LoginSmsAsync(blank, await AskCodeAsync(blank), " ");
        Assert.Equal(HttpStatusCode.Forbidden, refused);
        // A password made of a single space is refused with 403 and Site:ParameterValueError.
        Assert.Equal("Site:ParameterValueError", (string)refusedBody["error"]["code"]);
    }

    [Fact]
    public async Task Sign_in_by_phone_and_password()
    {
        await SignInAdminAsync();

        var (unknown, unknownBody) = await LoginAsync("13911112222", AdminPassword);
        var (wrong, wrongBody) = await LoginAsync(AdminPhone, "Wrong1");
        Assert.Equal(HttpStatusCode.Forbidden, unknown);
        Assert.Equal("Site:DataNotExistsError", (string)unknownBody["error"]["code"]);
        Assert.Equal(HttpStatusCode.Forbidden, wrong);
        // An unknown number answers DataNotExistsError and a wrong password answers PasswordError,
        // both with 403.
        Assert.Equal("Site:PasswordError", (string)wrongBody["error"]["code"]);
        // A malformed phone number fails validation with 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await LoginAsync("12345", AdminPassword)).Status);
        // The grant service is served only through the sign-in routes.
        Assert.Equal(HttpStatusCode.NotFound, (await PostAsync("GrantPublic/LoginByPhonePassword", new { phone = AdminPhone, password = AdminPassword })).Status);
        // Five wrong passwords in a row lock the account, so the right one is refused too.
        for (var i = 0; i < 4; i++) await LoginAsync(AdminPhone, "Wrong1");
        // The wrong attempt earlier plus the four in the loop make five, so the correct password
        // now gets 403.
        Assert.Equal(HttpStatusCode.Forbidden, (await LoginAsync(AdminPhone, AdminPassword)).Status);
    }

    [Fact]
    public async Task The_principal_of_a_user_and_the_user_of_a_provider()
    {
        Guid clientId = default;
        await InScopeAsync(async sp =>
        {
            (await FindUserAsync(sp, AdminPhone)).SetProperty("Avatar", "a.png");
            // The second argument true saves the client at once, so GetAsync can load it later
            // from another scope.
            clientId = (await sp.GetRequiredService<IApplicationClientsRepository>().InsertAsync(new ApplicationClients { Name = "web" }, true)).Id;
        });

        using var scope = Factory.Services.CreateScope();
        var sp = scope.ServiceProvider;
        var grant = sp.GetRequiredService<IGrantPublicAppService>();
        var admin = await FindUserAsync(sp, AdminPhone);
        var byUser = await grant.CreateUserPrincipal(admin);
        // Both overloads build the same claims and differ only in authentication type.
        var byId = await grant.CreateUserPrincipal(admin.Id, "Other");
        foreach (var principal in new[] { byUser, byId })
        {
            Assert.Equal("admin", principal.FindFirstValue(AbpClaimTypes.Role));
            Assert.Equal(AdminPhone, principal.FindFirstValue(AbpClaimTypes.PhoneNumber));
            Assert.Equal("admin", principal.FindFirstValue(AbpClaimTypes.UserName));
            Assert.Equal("admin@localhost", principal.FindFirstValue(AbpClaimTypes.Email));
            Assert.Equal(admin.Id.ToString(), principal.FindFirstValue(AbpClaimTypes.UserId));
            // The admin has no tenant, so TenantId reads as an empty string.
            Assert.Equal("", principal.FindFirstValue(AbpClaimTypes.TenantId));
            Assert.Equal("a.png", principal.FindFirstValue("Avatar"));
            Assert.Equal("0", principal.FindFirstValue("CityId"));
        }
        // The user overload uses USLOGININFO, and the id overload uses the type it is given.
        Assert.Equal("USLOGININFO", byUser.Identity.AuthenticationType);
        Assert.Equal("Other", byId.Identity.AuthenticationType);

        var client = await sp.GetRequiredService<IApplicationClientsRepository>().GetAsync(clientId);
        var provider = new UserLoginProviders(Guid.NewGuid());
        // The login's provider is the client id and its key is the provider id; GetUserByProvider
        // finds the user by that pair.
        await sp.GetRequiredService<IdentityUserManager>().AddLoginAsync(admin, new UserLoginInfo(clientId.ToString(), provider.Id.ToString(), null));
        Assert.Equal(admin.Id, (await grant.GetUserByProvider(client, provider)).Id);
        // A provider with no linked login gives null.
        Assert.Null(await grant.GetUserByProvider(client, new UserLoginProviders(Guid.NewGuid())));
    }

    [Fact]
    public async Task Changing_the_password_signs_in_with_the_new_one_only()
    {
        const string phone = "13700000005";
        var user = await SignInBySmsAsync(phone);
        // Without the signed-in user's client, the route answers 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await PostAsync("Accounts/ChangePasswor", new { input = new { newPassword = "First1" } })).Status);

        Assert.True((bool)await CallAsync("Accounts/ChangePasswor", new { input = new { newPassword = "First1" } }, user));
        Assert.False((bool)await CallAsync("Accounts/ChangePasswor", new { input = new { newPassword = "Second2" } }, user));
        Assert.True((bool)await CallAsync("Accounts/ChangePasswor", new { input = new { currentPassword = "First1", newPassword = "Second2" } }, user));
        // A user made by SMS has no password, so the first change succeeds without
        // currentPassword. After that the current password is required, and an empty new password
        // is refused. Each call answers true or false rather than an error status.
        Assert.False((bool)await CallAsync("Accounts/ChangePasswor", new { input = new { currentPassword = "Second2", newPassword = "" } }, user));

        Assert.Equal(HttpStatusCode.OK, (await LoginAsync(phone, "Second2")).Status);
        // Only the last password set works for sign-in.
        Assert.Equal(HttpStatusCode.Forbidden, (await LoginAsync(phone, "First1")).Status);
    }

    [Fact]
    public async Task Sms_codes_belong_to_their_number_and_a_known_number_keeps_its_user()
    {
        const string phone = "13700000006", other = "13700000007";
        var first = await SignInBySmsAsync(phone);
        var code = await AskCodeAsync(other);

        Assert.Equal(HttpStatusCode.Unauthorized, (await LoginSmsAsync(phone, code)).Status);
        // A code sent to another number, or an empty code, is refused with 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await LoginSmsAsync(other, "")).Status);
        var again = await LoginSmsAsync(phone, await AskCodeAsync(phone));
        // Signing in again by SMS keeps the same user for a known number.
        await InScopeAsync(async sp => Assert.Equal((string)again.Body["id"], (await FindUserAsync(sp, phone)).Id.ToString()));
        // A signed-in user giving a new number stays himself; no user is made for it.
        var signedIn = await LoginSmsAsync(other, code, client: first);
        Assert.Equal((string)again.Body["id"], (string)signedIn.Body["id"]);
        await InScopeAsync(async sp => Assert.Null(await FindUserAsync(sp, other)));
    }

    [Fact]
    public async Task A_deleted_user_cannot_sign_in_by_password()
    {
        const string phone = "13700000008";
        await LoginSmsAsync(phone, await AskCodeAsync(phone), "Pass1");
        // Marks the user deleted directly on the stored entity.
        await InScopeAsync(async sp => (await FindUserAsync(sp, phone)).IsDeleted = true);

        var (status, body) = await LoginAsync(phone, "Pass1");
        Assert.Equal(HttpStatusCode.Forbidden, status);
        // A deleted user is reported with the same error code as a number that does not exist.
        Assert.Equal("Site:DataNotExistsError", (string)body["error"]["code"]);
    }
}
