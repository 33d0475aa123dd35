/*
 * EF Core repository for MysteryCodes on SiteDbContext, Guid-keyed, with only the inherited base
 * operations.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

public class MysteryCodesRepository : EfCoreRepository<SiteDbContext, MysteryCodes, Guid>, IMysteryCodesRepository
{
    public MysteryCodesRepository(IServiceProvider sp) : base(sp) { }
}
