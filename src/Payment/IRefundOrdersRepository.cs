/*
 * Repository over RefundOrders records keyed by Guid.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Payment;

public interface IRefundOrdersRepository : IRepository<RefundOrders, Guid> { }
