/*
 * EF Core repository for ABP's IdentityUser on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.Identity;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class IdentityUserRepository : EfCoreRepository<SiteDbContext, IdentityUser, Guid>, IIdentityUserRepository
{
    public IdentityUserRepository(IServiceProvider sp) : base(sp) { }
}
