/*
 * EF Core repository for Navigations on SiteDbContext, Guid-keyed, with only the inherited base
 * operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.Application;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class NavigationsRepository : EfCoreRepository<SiteDbContext, Navigations, Guid>, INavigationsRepository
{
    public NavigationsRepository(IServiceProvider sp) : base(sp) { }
}
