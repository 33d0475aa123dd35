/*
 * EF Core repository for ApplicationClients on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.Application;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class ApplicationClientsRepository : EfCoreRepository<SiteDbContext, ApplicationClients, Guid>, IApplicationClientsRepository
{
    public ApplicationClientsRepository(IServiceProvider sp) : base(sp) { }
}
