/*
 * EF Core repository for UserLoginProviders on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class UserLoginProvidersRepository : EfCoreRepository<SiteDbContext, UserLoginProviders, Guid>, IUserLoginProvidersRepository
{
    public UserLoginProvidersRepository(IServiceProvider sp) : base(sp) { }
}
