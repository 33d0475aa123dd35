/*
 * EF Core repository for PaymentChannels on SiteDbContext, Guid-keyed, adding nothing beyond
 * inherited base operations.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

public class PaymentChannelsRepository : EfCoreRepository<SiteDbContext, PaymentChannels, Guid>, IPaymentChannelsRepository
{
    public PaymentChannelsRepository(IServiceProvider sp) : base(sp) { }
}
