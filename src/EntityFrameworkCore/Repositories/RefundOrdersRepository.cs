/*
 * EF Core repository for RefundOrders on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using System;
using QuaviNia.XTime.Site.Payment;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore
{
    public class RefundOrdersRepository : EfCoreRepository<SiteDbContext, RefundOrders, Guid>, IRefundOrdersRepository
    {
        public RefundOrdersRepository(IServiceProvider sp) : base(sp) { }
    }
}
