/*
 * Generic Guid-keyed repository contract for payment channels, adding no methods.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Common;

public interface IPaymentChannelsRepository : IRepository<PaymentChannels, Guid> { }
