// Stand-in for Volo.Abp.Security and Volo.Abp.Users: claim names, the current principal and the current user.
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Security.Claims;

namespace Volo.Abp.Security.Claims
{
    public static class AbpClaimTypes
    {
        public static string UserName { get; set; } = ClaimTypes.Name;
        public static string Name { get; set; } = ClaimTypes.GivenName;
        public static string UserId { get; set; } = ClaimTypes.NameIdentifier;
        public static string Role { get; set; } = ClaimTypes.Role;
        public static string Email { get; set; } = ClaimTypes.Email;
        public static string EmailVerified { get; set; } = "email_verified";
        public static string PhoneNumber { get; set; } = "phone_number";
        public static string PhoneNumberVerified { get; set; } = "phone_number_verified";
        public static string TenantId { get; set; } = "tenantid";
    }

    /// <summary>
    /// This interface has no Change method, unlike ABP's, so no principal can be swapped in for a
    /// block of code.
    /// </summary>
    public interface ICurrentPrincipalAccessor
    {
        ClaimsPrincipal Principal { get; }
    }

    public class HttpContextCurrentPrincipalAccessor : ICurrentPrincipalAccessor, ISingletonDependency
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public HttpContextCurrentPrincipalAccessor(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public ClaimsPrincipal Principal => _httpContextAccessor.HttpContext?.User ?? Thread.CurrentPrincipal as ClaimsPrincipal;
    }
}

namespace Volo.Abp.Users
{
    public interface ICurrentUser
    {
        Guid? Id { get; }
        Guid? TenantId { get; }
        string[] Roles { get; }
    }

    public class CurrentUser : ICurrentUser, ITransientDependency
    {
        private readonly ICurrentPrincipalAccessor _principalAccessor;

        public CurrentUser(ICurrentPrincipalAccessor principalAccessor)
        {
            _principalAccessor = principalAccessor;
        }

        public virtual Guid? Id => ToGuid(AbpClaimTypes.UserId);
        public virtual Guid? TenantId => ToGuid(AbpClaimTypes.TenantId);
        public virtual string[] Roles => _principalAccessor.Principal?.FindAll(AbpClaimTypes.Role).Select(c => c.Value).Distinct().ToArray() ?? Array.Empty<string>();

        private Guid? ToGuid(string claimType) => Guid.TryParse(_principalAccessor.Principal?.FindFirst(claimType)?.Value, out var id) ? id : null;
    }
}
