/*
 * EF Core repository binding ApplicationClientVersions to SiteDbContext with a Guid key, exposing
 * only the generic inherited operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.Application;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class ApplicationClientVersionsRepository : EfCoreRepository<SiteDbContext, ApplicationClientVersions, Guid>, IApplicationClientVersionsRepository
{
    public ApplicationClientVersionsRepository(IServiceProvider sp) : base(sp) { }
}
