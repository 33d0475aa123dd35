/*
 * EF Core repository for Applications on SiteDbContext, Guid-keyed, with only the inherited base
 * operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.Application;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class ApplicationsRepository : EfCoreRepository<SiteDbContext, Applications, Guid>, IApplicationsRepository
{
    public ApplicationsRepository(IServiceProvider sp) : base(sp) { }
}
