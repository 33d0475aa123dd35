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
        public static string SurName { get; set; } = ClaimTypes.Surname;
        public static string UserId { get; set; } = ClaimTypes.NameIdentifier;
        public static string Role { get; set; } = ClaimTypes.Role;
        public static string Email { get; set; } = ClaimTypes.Email;
        public static string EmailVerified { get; set; } = "email_verified";
        public static string PhoneNumber { get; set; } = "phone_number";
        public static string PhoneNumberVerified { get; set; } = "phone_number_verified";
        public static string TenantId { get; set; } = "tenantid";
        public static string TenantName { get; set; } = "tenantname";
    }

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
        bool IsAuthenticated { get; }
        Guid? Id { get; }
        string UserName { get; }
        string Name { get; }
        string PhoneNumber { get; }
        string Email { get; }
        Guid? TenantId { get; }
        string[] Roles { get; }
        Claim FindClaim(string claimType);
    }

    public class CurrentUser : ICurrentUser, ITransientDependency
    {
        private readonly ICurrentPrincipalAccessor _principalAccessor;

        public CurrentUser(ICurrentPrincipalAccessor principalAccessor)
        {
            _principalAccessor = principalAccessor;
        }

        public virtual bool IsAuthenticated => Id.HasValue;
        public virtual Guid? Id => ToGuid(FindClaim(AbpClaimTypes.UserId)?.Value);
        public virtual string UserName => FindClaim(AbpClaimTypes.UserName)?.Value;
        public virtual string Name => FindClaim(AbpClaimTypes.Name)?.Value;
        public virtual string PhoneNumber => FindClaim(AbpClaimTypes.PhoneNumber)?.Value;
        public virtual string Email => FindClaim(AbpClaimTypes.Email)?.Value;
        public virtual Guid? TenantId => ToGuid(FindClaim(AbpClaimTypes.TenantId)?.Value);
        public virtual string[] Roles => _principalAccessor.Principal?.FindAll(AbpClaimTypes.Role).Select(c => c.Value).Distinct().ToArray() ?? Array.Empty<string>();

        public virtual Claim FindClaim(string claimType) => _principalAccessor.Principal?.FindFirst(claimType);

        private static Guid? ToGuid(string value) => Guid.TryParse(value, out var id) ? id : null;
    }
}
