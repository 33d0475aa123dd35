/*
 * App-side refund service that declares no methods of its own.
 */
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Payment;

public interface IRefundOrdersAppService : IApplicationService { }
