/*
 * EF Core repository for UserPointsAccounts on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class UserPointsAccountsRepository : EfCoreRepository<SiteDbContext, UserPointsAccounts, Guid>, IUserPointsAccountsRepository
{
    public UserPointsAccountsRepository(IServiceProvider sp) : base(sp) { }
}
