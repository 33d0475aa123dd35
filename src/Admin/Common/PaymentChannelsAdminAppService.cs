/*
 * Lists payment channels for admin callers, and the Authorize attribute means only authenticated
 * users reach it. The repository query gets a name filter only when a keyword is given, is loaded
 * in full with ToList, and is then mapped to response DTOs, with no paging or sorting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using QuaviNia.XTime.Site;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Common.Admin.Dtos;

namespace QuaviNia.XTime.Site.Admin.Common
{
    /// <summary>
    /// 支付渠道
    /// </summary>
    [Authorize]
    public class PaymentChannelsAdminAppService : SiteAppService, IPaymentChannelsAdminAppService
    {
        private readonly IPaymentChannelsRepository _paymentChannelsRepository;
        public PaymentChannelsAdminAppService(IPaymentChannelsRepository paymentChannelsRepository)
        {
            _paymentChannelsRepository = paymentChannelsRepository;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<List<PaymentChannelsListResponseDto>> GetListAsync(PaymentChannelsListRequestDto input)
        {
            List<PaymentChannelsListResponseDto> response=new List<PaymentChannelsListResponseDto>();

            var queryable = await _paymentChannelsRepository.GetQueryableAsync().ConfigureAwait(false);
            // An empty or null keyword skips the filter and returns every channel, while a keyword
            // such as "pay" keeps only the names that contain it.
            var list = queryable.WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Name.Contains(input.Keyword))
                .ToList();

            response = ObjectMapper.Map<List<PaymentChannels>, List<PaymentChannelsListResponseDto>>(list);

            return  response;
        }
    }
}
