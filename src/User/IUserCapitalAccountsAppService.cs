using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.User;
public interface IUserCapitalAccountsAppService : IApplicationService { }
