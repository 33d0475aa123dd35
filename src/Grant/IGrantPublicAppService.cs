/*
 * Sign-in contract: finds a user by SMS code, by phone and password, or by external login
 * provider, and builds claims principals for users. Program serves only LoginByPhonePassword and
 * GetUserForSMS, through the /api/account routes.
 */
using System.Security.Claims;
using Volo.Abp.Application.Services;
using Volo.Abp.Identity;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.Grant
{
    public interface IGrantPublicAppService : IApplicationService
    {
        Task<IdentityUser?> GetUserForSMS(string phone, string inviter, string code, string password = "");
        Task<IdentityUser?> LoginByPhonePassword(string phone, string password);
        Task<ClaimsPrincipal> CreateUserPrincipal(IdentityUser iUser, string claimsIdentityName = "USLOGININFO");
        Task<ClaimsPrincipal> CreateUserPrincipal(Guid userId, string claimsIdentityName = "USLOGININFO");
        Task<IdentityUser?> GetUserByProvider(ApplicationClients applicationClients, UserLoginProviders userLoginProvider);
    }
}
