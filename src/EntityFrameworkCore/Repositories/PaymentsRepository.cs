/*
 * EF Core repository for Payments on SiteDbContext, Guid-keyed, with only inherited operations.
 */
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;
public class PaymentsRepository : EfCoreRepository<SiteDbContext, Payments, Guid>, IPaymentsRepository
{
    public PaymentsRepository(IServiceProvider sp) : base(sp) { }
}
