/*
 * Repository over Payments records keyed by Guid.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site;

public interface IPaymentsRepository : IRepository<Payments, Guid> { }
