/*
 * EF Core repository for UserCapitalAccounts on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class UserCapitalAccountsRepository : EfCoreRepository<SiteDbContext, UserCapitalAccounts, Guid>, IUserCapitalAccountsRepository
{
    public UserCapitalAccountsRepository(IServiceProvider sp) : base(sp) { }
}
