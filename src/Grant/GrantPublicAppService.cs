/*
 * Resolves the identity user for SMS-code and phone/password logins, and turns a user into a
 * claims principal. The SMS path checks the code against a cache entry keyed by phone and removes
 * it once matched. It then looks up a user with that confirmed phone, and otherwise creates one
 * with the default roles for an anonymous caller or returns the signed-in caller's own account.
 * The password path checks credentials through the sign-in manager. Both principal builders read
 * roles, profile fields, the current tenant and extra properties into one claims identity.
 */
using Microsoft.AspNetCore.Authorization;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Volo.Abp.Identity;
using Volo.Abp.Uow;
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp;
using Microsoft.AspNetCore.Identity;
using QuaviNia.XTime.Site.User;
using Volo.Abp.Data;
using Microsoft.Extensions.Configuration;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Caching;
using Volo.Abp.Users;
using Volo.Abp.MultiTenancy;
using System.Security.Principal;
using QuaviNia.XTime.Site.Application;
using IdentityUser = Volo.Abp.Identity.IdentityUser;
using IIdentityUserRepository = QuaviNia.XTime.Site.User.IIdentityUserRepository;

namespace QuaviNia.XTime.Site.Grant
{
    public class GrantPublicAppService : SiteAppService, IGrantPublicAppService
    {
        private readonly IdentityUserManager _identityUserManager;
        private readonly ICurrentUser _currentUser;
        private readonly ICurrentTenant _currentTenant;
        private readonly IIdentityRoleRepository _roleRepository;
        private readonly IdentityRoleManager _identityRoleManager;
        private readonly IDistributedCache<string> _cache;
        private readonly IIdentityUserRepository _identityUserRepository;
        private readonly SignInManager<IdentityUser> _signInManager;

        public GrantPublicAppService(
            IdentityUserManager identityUserManager,
            ICurrentUser currentUser,
            ICurrentTenant currentTenant,
            IIdentityRoleRepository roleRepository, 
            IdentityRoleManager identityRoleManager,
            IDistributedCache<string> cache,
            IIdentityUserRepository identityUserRepository,
            SignInManager<IdentityUser> signInManager
        )
        {
            _identityUserManager = identityUserManager;
            _currentUser = currentUser;
            _currentTenant = currentTenant;
            _roleRepository = roleRepository;
            _identityRoleManager = identityRoleManager;
            _cache = cache;
            _identityUserRepository = identityUserRepository;
            _signInManager = signInManager;
        }

        /// <summary>
        /// Returns null rather than throwing when the code is blank, no code is cached for the
        /// phone, or the codes differ; only a matching code reaches the lookup or creation below.
        /// </summary>
        public async Task<IdentityUser?> GetUserForSMS([RegularExpression("^1[3456789]\\d{9}$", ErrorMessage = "{0}格式不正确")] string phone, string inviter, string code, string password = "")
        {
            IdentityUser? iUser = null;

            if (string.IsNullOrWhiteSpace(code))
            {
                return iUser;
            }

            // The cache key embeds the raw phone, so phone "13800000000" reads
            // "Mobile_Verification_Code_13800000000". It must match the key the code was stored
            // under.
            var verificationCodeCache = await _cache.GetAsync(string.Format("Mobile_Verification_Code_{0}", phone));

            if (string.IsNullOrEmpty(verificationCodeCache) || code != verificationCodeCache)
            {
                return iUser;
            }

            // Removing the entry as soon as the code matches makes each code single-use, so
            // repeating the call with the same code returns null.
            await _cache.RemoveAsync(string.Format("Mobile_Verification_Code_{0}", phone));

            // Only confirmed phone numbers match here; a user whose phone is stored unconfirmed is
            // treated as not found.
            iUser = await _identityUserRepository.FirstOrDefaultAsync(x => x.PhoneNumber == phone && x.PhoneNumberConfirmed == true);

            if (iUser == null)
            {
                // An anonymous caller gets a new account. A signed-in caller gets their own
                // account back, even though its phone did not match.
                if (_currentUser.Id == null)
                {
                    var userId = Guid.NewGuid();
                    // One new Guid serves as id, user name and UnionId. The email is synthesized
                    // as "<guid>@phone", so none of them clash with existing users.
                    iUser = new IdentityUser(userId, userId.ToString(), string.Format("{0}@phone", userId.ToString()), null);
                    iUser.SetPhoneNumber(phone, true);
                    iUser.SetProperty("UnionId", userId.ToString());

                    // All roles are loaded and filtered in memory, and every role marked IsDefault
                    // is attached before the user is saved.
                    var role = (await _roleRepository.GetListAsync()).Where(s => s.IsDefault);
                    if (role != null && role.Any())
                    {
                        role.ToList().ForEach(s => iUser.AddRole(s.Id));
                    }

                    await _identityUserManager.CreateAsync(iUser);

                    // The password is added only after creation. A rejected password raises
                    // ParameterValueErrorException naming the parameter.
                    if (!string.IsNullOrEmpty(password))
                    {
                        var addPasswordResult = await _identityUserManager.AddPasswordAsync(iUser, password);
                        if (!addPasswordResult.Succeeded)
                        {
                            throw new ParameterValueErrorException(nameof(password));
                        }
                    }
                }
                else
                {
                    iUser = await _identityUserManager.GetByIdAsync(_currentUser.Id.Value);
                }
            }
            return iUser;
        }

        public async Task<IdentityUser?> LoginByPhonePassword([Required(ErrorMessage = "{0}不能为空。"), RegularExpression("^1[3456789]\\d{9}$", ErrorMessage = "{0}格式不正确")] string phone, [MaxLength(100, ErrorMessage = "{0}长度不能超过{1}。")] string password)
        {
            // Matches the first non-deleted user with this phone in the current tenant;
            // confirmation is not required on this path.
            var user = await _identityUserRepository.FirstOrDefaultAsync(x => x.PhoneNumber == phone && x.IsDeleted == false && x.TenantId == CurrentTenant.Id);

            if (user == null)
            {
                throw new DataNotExistsErrorException("iUser");
            }

            // The true argument makes each failed check count toward lockout for this user.
            var result = await _signInManager.CheckPasswordSignInAsync(user, password, true);

            if (result.Succeeded)
            {
                var iUser = await _identityUserManager.GetByIdAsync(user.Id);

                return iUser;
            }
            else
            {
                throw new PasswordErrorException("password");
            }
        }

        /// <summary>
        /// Each role id is resolved to its name one at a time, and roles that resolve to null are
        /// skipped. The claims identity is named by claimsIdentityName.
        /// </summary>
        public async Task<ClaimsPrincipal> CreateUserPrincipal(IdentityUser iUser, string claimsIdentityName = "USLOGININFO")
        {
            var identity = new ClaimsIdentity(claimsIdentityName);

            if (iUser.Roles != null)
            {
                foreach (var role in iUser.Roles)
                {
                    var identityRole = await _identityRoleManager.GetByIdAsync(role.RoleId);

                    if (identityRole != null)
                    {
                        identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.Role, identityRole.Name));
                    }
                }
            }

            // Claim values cannot be null, so missing string fields become empty strings.
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.Email, iUser.Email ?? ""));
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.EmailVerified, iUser.EmailConfirmed.ToString()));
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.PhoneNumber, iUser.PhoneNumber ?? ""));
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.PhoneNumberVerified, iUser.PhoneNumberConfirmed.ToString()));
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.UserName, iUser.UserName ?? ""));
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.UserId, iUser.Id.ToString()));
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.Name, iUser.Name ?? ""));
            // The tenant comes from the current request context, not the user; with no tenant the
            // nullable id renders as an empty string.
            identity.AddClaim(new Claim(Volo.Abp.Security.Claims.AbpClaimTypes.TenantId, _currentTenant.Id.ToString()));

            // A missing key yields a default pair with a null value, so the fallback applies: an
            // empty string here and for UnionId, "0" for the region ids.
            identity.AddClaim(new Claim("Avatar", (iUser.ExtraProperties.FirstOrDefault(s => s.Key == "Avatar").Value ?? "").ToString()));

            identity.AddClaim(new Claim("ProvinceId", (iUser.ExtraProperties.FirstOrDefault(s => s.Key == "ProvinceId").Value ?? "0").ToString()));
            identity.AddClaim(new Claim("CityId", (iUser.ExtraProperties.FirstOrDefault(s => s.Key == "CityId").Value ?? "0").ToString()));
            identity.AddClaim(new Claim("CountyId", (iUser.ExtraProperties.FirstOrDefault(s => s.Key == "CountyId").Value ?? "0").ToString()));

            identity.AddClaim(new Claim("UnionId", (iUser.ExtraProperties.FirstOrDefault(s => s.Key == "UnionId").Value ?? "").ToString()));

            return new ClaimsPrincipal(identity);
        }

        public async Task<ClaimsPrincipal> CreateUserPrincipal(Guid userId, string claimsIdentityName = "USLOGININFO")
        {
            // Loads the user by id, then delegates to the overload above so both paths emit
            // identical claims.
            var user = await _identityUserRepository.GetAsync(x => x.Id == userId);

            if (user == null)
            {
                throw new DataNotExistsErrorException("user");
            }

            var principal = await CreateUserPrincipal(user, claimsIdentityName);

            return principal;
        }

        public async Task<IdentityUser?> GetUserByProvider(ApplicationClients applicationClients, UserLoginProviders userLoginProvider)
        {
            // The external login is keyed by the application client id as provider name and the
            // provider record id as key; an unlinked pair returns null.
            var providerKey = userLoginProvider.Id.ToString();

            var iUser = await _identityUserManager.FindByLoginAsync(applicationClients.Id.ToString(), providerKey);

            return iUser;
        }
    }
}
