/*
 * Application service contract with one async operation that takes a password change request and
 * returns a bool.
 */
using Volo.Abp.Application.Services;
using QuaviNia.XTime.Site.Account.App.Dtos;

namespace QuaviNia.XTime.Site.Account
{
    public interface IAccountsAppService : IApplicationService
    {
        Task<bool> ChangePassworAsync(ChangePassowordRequestDto input);
    }
}
