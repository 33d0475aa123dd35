/*
 * Gives authorized callers of the app API a paged list of one application client's successful
 * payments and a lookup of a single payment by id. GetPageAsync builds a filtered query, counts
 * it, then takes one page and maps it. GetCreateOrderPayments reads one entity and maps it to
 * PaymentDto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.ObjectMapping;
using QuaviNia.XTime.Site.Application.App;
using QuaviNia.XTime.Site.Application.App.Dtos;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    ///   站点-支付记录应用程序服务
    /// </summary>
    [Authorize]
    public class PaymentsAppService : SiteAppService, IPaymentsAppService
    {
        private readonly IPaymentsRepository _paymentsRepository;
        public PaymentsAppService(IPaymentsRepository paymentsRepository)
        {
            _paymentsRepository = paymentsRepository;
        }

        /// <summary>
        ///   获取支付成功记录分页列表
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<PaymentsPageDto>> GetPageAsync(PaymentsPageRequestDto input)
        {
            var response = new PagedResultDto<PaymentsPageDto>();
            var requestDto = new PagedAndSortedResultRequestDto();

            // The request's page size and computed skip feed the PagedAndSortedResultRequestDto
            // that PageBy consumes.
            requestDto.MaxResultCount = input.PageSize;
            requestDto.SkipCount = input.GetSkipCount();

            // Filtering on ClientId and the Success status keeps unpaid or failed payments out of
            // both the count and the page.
            var query = (await _paymentsRepository.GetQueryableAsync())
                .Where(x => x.ClientId == input.ApplicationClientId)
                .Where(x=>x.Status == App.EnumPayments.PayStatus.Success);
            // Count runs before PageBy so TotalCount is the full match count, which lets callers
            // work out the number of pages.
            var count = query.Count();

            var list = query.PageBy(requestDto).ToList();
            var dtos = ObjectMapper.Map<List<XTime.Site.Payments>, List<PaymentsPageDto>>(list);
            response = new PagedResultDto<PaymentsPageDto>(count, dtos);

            return response;
        }

        /// <summary>
        /// 根据Id获取支付记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<PaymentDto> GetCreateOrderPayments(Guid id)
        {
            // No client or status filter applies here, and an id with no row raises
            // DataNotExistsErrorException instead of returning null.
            var payment = await _paymentsRepository.FirstOrDefaultAsync(x => x.Id == id);
            if (payment == null)
                throw new DataNotExistsErrorException(nameof(payment));

            return ObjectMapper.Map<Payments, PaymentDto>(payment);
        }
    }
}
