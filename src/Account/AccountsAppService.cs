/*
 * Sets a new password for the signed-in user through the identity user manager. It changes the
 * existing password when the account has one and adds a first password when it has none, returning
 * whether the identity operation succeeded as a bool.
 */
using System;
using System.Threading.Tasks;
using QuaviNia.XTime.Site.Advert.Manager;
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Identity;
using QuaviNia.XTime.Site.Account.App.Dtos;

namespace QuaviNia.XTime.Site.Account
{
    [Authorize]
    public class AccountsAppService : SiteAppService, IAccountsAppService
    {
        private readonly IdentityUserManager _identityUserManager;

        public AccountsAppService(IdentityUserManager identityUserManager)
        {
            _identityUserManager = identityUserManager;
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        public async Task<bool> ChangePassworAsync(ChangePassowordRequestDto input)
        {
            bool result=false;
            // Looks the user up by the current user's id; when no account matches, the method
            // returns false without touching any password.
            var iUser = await _identityUserManager.FindByIdAsync(CurrentUser.Id.ToString());
            if (iUser == null)
            {
                return result;
            }
            var havePassword = await _identityUserManager.HasPasswordAsync(iUser);
            // Changing a password needs the old one, so users who have none take the add path and
            // CurrentPassword is ignored.
            if (havePassword)
            {
                // A null CurrentPassword is passed on as an empty string.
                var changePasswordResult = await _identityUserManager.ChangePasswordAsync(iUser, input.CurrentPassword ?? string.Empty, input.NewPassword);
                result = changePasswordResult.Succeeded;
            }
            else
            {
                var addPasswordResult = await _identityUserManager.AddPasswordAsync(iUser, input.NewPassword);
                result = addPasswordResult.Succeeded;
            }

            return result;
        }
    }
}
