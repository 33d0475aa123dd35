using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.User;
public interface IUserCapitalAccountsRepository : IRepository<UserCapitalAccounts, Guid> { }
