/*
 * EF Core repository for UserPointsLogs records keyed by Guid, using SiteDbContext.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class UserPointsLogsRepository : EfCoreRepository<SiteDbContext, UserPointsLogs, Guid>, IUserPointsLogsRepository
{
    public UserPointsLogsRepository(IServiceProvider sp) : base(sp) { }
}
