using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.User;
public interface IUserPointsAccountsRepository : IRepository<UserPointsAccounts, Guid> { }
