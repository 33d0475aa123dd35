/*
 * EF Core repository for Adverts on SiteDbContext, Guid-keyed, adding nothing beyond the inherited
 * base operations.
 */
using System;
using QuaviNia.XTime.Site.Advert;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class AdvertsRepository : EfCoreRepository<SiteDbContext, Adverts, Guid>, IAdvertsRepository
    {
        public AdvertsRepository(IServiceProvider sp) : base(sp) { }
    }
}
