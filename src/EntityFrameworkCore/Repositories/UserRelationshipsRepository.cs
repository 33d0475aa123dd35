/*
 * EF Core repository for UserRelationships records keyed by Guid, using SiteDbContext.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using QuaviNia.XTime.Site.User;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class UserRelationshipsRepository : EfCoreRepository<SiteDbContext, UserRelationships, Guid>, IUserRelationshipsRepository
{
    public UserRelationshipsRepository(IServiceProvider sp) : base(sp) { }
}
