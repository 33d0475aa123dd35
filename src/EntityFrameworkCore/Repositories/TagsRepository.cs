/*
 * EF Core repository for Tags on SiteDbContext, Guid-keyed, with only inherited operations.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

public class TagsRepository : EfCoreRepository<SiteDbContext, Tags, Guid>, ITagsRepository
{
    public TagsRepository(IServiceProvider sp) : base(sp) { }
}
