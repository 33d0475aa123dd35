/*
 * EF Core repository for AdvertSpaces on SiteDbContext, Guid-keyed, adding nothing beyond the
 * inherited base operations.
 */
using System;
using QuaviNia.XTime.Site.Advert;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class AdvertSpacesRepository : EfCoreRepository<SiteDbContext, AdvertSpaces, Guid>, IAdvertSpacesRepository
    {
        public AdvertSpacesRepository(IServiceProvider sp) : base(sp) { }
    }
}
