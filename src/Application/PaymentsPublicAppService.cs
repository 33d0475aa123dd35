/*
 * Exposes a single read that fetches one payment by id and maps it to the public PaymentDto. The
 * class itself carries no [Authorize] attribute.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.ObjectMapping;
using QuaviNia.XTime.Site.Application.Public;
using QuaviNia.XTime.Site.Application.Public.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    ///   站点-支付记录公开应用程序服务
    /// </summary>
    public class PaymentsPublicAppService : SiteAppService, IPaymentsPublicAppService
    {
        private readonly IPaymentsRepository _paymentsRepository;
        public PaymentsPublicAppService(IPaymentsRepository paymentsRepository)
        {
            _paymentsRepository = paymentsRepository;
        }

        /// <summary>
        /// 根据Id获取支付记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<PaymentDto> GetCreateOrderPayments(Guid id)
        {
            // The id alone selects the row, whatever its client or status; a missing row raises
            // DataNotExistsErrorException.
            var payment = await _paymentsRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (payment == null)
                throw new DataNotExistsErrorException(nameof(payment));

            return ObjectMapper.Map<Payments, PaymentDto>(payment);
        }
    }
}
