using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using QuaviNia.XTime.Site;
using QuaviNia.XTime.Site.Common;

namespace QuaviNia.XTime.Site.Admin.Common
{
    /// <summary>
    /// 支付渠道
    /// </summary>
    [Authorize]
    public class PaymentChannelsAdminAppService : SiteAppService, QuaviNia.XTime.Site.Common.IPaymentChannelsAdminAppService
    {
        private readonly QuaviNia.XTime.Site.Common.IPaymentChannelsRepository _paymentChannelsRepository;
        public PaymentChannelsAdminAppService(QuaviNia.XTime.Site.Common.IPaymentChannelsRepository paymentChannelsRepository)
        {
            _paymentChannelsRepository = paymentChannelsRepository;
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<List<QuaviNia.XTime.Site.Common.Admin.Dtos.PaymentChannelsListResponseDto>> GetListAsync(QuaviNia.XTime.Site.Common.Admin.Dtos.PaymentChannelsListRequestDto input)
        {
            List<QuaviNia.XTime.Site.Common.Admin.Dtos.PaymentChannelsListResponseDto> response=new List<QuaviNia.XTime.Site.Common.Admin.Dtos.PaymentChannelsListResponseDto>();

            var queryable = await _paymentChannelsRepository.GetQueryableAsync().ConfigureAwait(false);
            var list = queryable.WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Name.Contains(input.Keyword))
                .ToList();

            response = ObjectMapper.Map<List<QuaviNia.XTime.Site.Common.PaymentChannels>, List<QuaviNia.XTime.Site.Common.Admin.Dtos.PaymentChannelsListResponseDto>>(list);

            return  response;
        }
    }
}
