/*
 * Holds the payment channel repository, received through its constructor, but exposes no
 * operations beyond those of its base class.
 */
using System.Linq.Expressions;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.Site.Common;

public class PaymentChannelsAppService: SiteAppService, IPaymentChannelsAppService
{
    private readonly IPaymentChannelsRepository _repository;
    public PaymentChannelsAppService(IPaymentChannelsRepository repository)
    {
        _repository = repository;
    }
}
