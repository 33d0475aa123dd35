/*
 * EF Core repository for UserCapitalLogs on SiteDbContext, Guid-keyed, with only the inherited
 * base operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class UserCapitalLogsRepository : EfCoreRepository<SiteDbContext, UserCapitalLogs, Guid>, IUserCapitalLogsRepository
{
    public UserCapitalLogsRepository(IServiceProvider sp) : base(sp) { }
}
