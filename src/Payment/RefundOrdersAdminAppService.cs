/*
 * Serves admin operations on refund orders: fetching one by id, creating one, updating its remark
 * and status, and listing a filtered, paged history. Lookups by id go through the repository and
 * throw DataNotExistsErrorException when no row matches. Creation and state changes are handed to
 * RefundOrdersManager, and every result is mapped to a DTO through ObjectMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Enum.Pay;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Payment.Admin.Dtos;
using QuaviNia.XTime.Site.Payment.Manager;

namespace QuaviNia.XTime.Site.Payment;

public class RefundOrdersAdminAppService : SiteAppService, IRefundOrdersAdminAppService
{
	private readonly IRefundOrdersRepository _refundOrdersRepository;
	private readonly RefundOrdersManager _refundOrdersManager;

	public RefundOrdersAdminAppService(IRefundOrdersRepository refundOrdersRepository, RefundOrdersManager refundOrdersManager)
	{
		_refundOrdersRepository = refundOrdersRepository;
		_refundOrdersManager = refundOrdersManager;
	}

    /// <summary>
    /// 查询退款订单
    /// </summary>
    public async Task<RefundOrdersDto> SelectAsync(Guid id)
    {
        RefundOrders model = await _refundOrdersRepository.FirstOrDefaultAsync(x => x.Id == id);
        if (model == null)
        {
            throw new DataNotExistsErrorException(nameof(id));
        }
        return ObjectMapper.Map<RefundOrders, RefundOrdersDto>(model);
    }

    /// <summary>
    /// 创建退款订单
    /// </summary>
    public async Task<RefundOrdersCreateResponseDto> CreateAsync(RefundOrdersCreateDto input)
	{
		// A new refund order always starts as RefundStatus.Processing, since the create DTO
		// supplies no status of its own.
		RefundOrders model = await _refundOrdersManager.CreateAsync(input.ChannelId, input.PaymentId, input.OrderId, input.TransactionId, input.OutTradeNumber, input.OutRefundNumber, input.Total, input.Refund, input.Reason, RefundStatus.Processing);
		return ObjectMapper.Map<RefundOrders, RefundOrdersCreateResponseDto>(model);
	}

	/// <summary>
	/// 更新退款订单
	/// </summary>
	/// <exception cref="DataNotExistsErrorException"></exception>
	public async Task<RefundOrdersCreateResponseDto> UpdateAsync(Guid id, RefundOrdersUpdateDto input)
	{
		RefundOrders model = await _refundOrdersRepository.FirstOrDefaultAsync(x => x.Id == id);
		if (model == null)
		{
			throw new DataNotExistsErrorException(nameof(id));
		}
		// The manager applies the remark and status to the loaded entity first, and only then does
		// the repository update persist the changed entity.
		model = await _refundOrdersManager.UpdateAsync(model, input.Remark, input.Status);
		model = await _refundOrdersRepository.UpdateAsync(model);
		return ObjectMapper.Map<RefundOrders, RefundOrdersCreateResponseDto>(model);
	}

	/// <summary>
	/// 获取订单退款记录
	/// </summary>
	public virtual async Task<PagedResultDto<RefundOrdersPageResponseDto>> GetPageAsync(RefundOrdersPageRequestDto input)
	{
		PagedResultDto<RefundOrdersPageResponseDto> response = new PagedResultDto<RefundOrdersPageResponseDto>();
		// Holds the page size and skip count that PageBy uses below.
		PagedAndSortedResultRequestDto pageRequest = new PagedAndSortedResultRequestDto
		{
			MaxResultCount = input.PageSize,
			SkipCount = input.GetSkipCount()
		};
		// Each filter applies only when its input is given: Guid filters skip both null and
		// Guid.Empty, and string filters skip null or empty text. Start dates are inclusive from
		// midnight. Each end date gets one day added and is compared with "<", so the whole end
		// day is included. For example, an end day D keeps rows dated before midnight at the start
		// of D+1. Results are ordered newest CreateDate first.
		IQueryable<RefundOrders> query = (await _refundOrdersRepository.GetQueryableAsync()).WhereIf(input.OrderId.HasValue && input.OrderId != Guid.Empty, x => x.OrderId == input.OrderId).WhereIf(input.ChannelId.HasValue && input.ChannelId != Guid.Empty, x => x.ChannelId == input.ChannelId).WhereIf(input.SiteId.HasValue && input.SiteId != Guid.Empty, x => x.SiteId == input.SiteId).WhereIf(input.PaymentId.HasValue && input.PaymentId != Guid.Empty, x => x.PaymentId == input.PaymentId).WhereIf(!string.IsNullOrEmpty(input.TransactionId), s => s.TransactionId == input.TransactionId).WhereIf(!string.IsNullOrEmpty(input.OutTradeNumber), s => s.OutTradeNumber == input.OutTradeNumber)
			.WhereIf(!string.IsNullOrEmpty(input.OutRefundNumber), s => s.OutRefundNumber == input.OutRefundNumber)
			.WhereIf(input.CreateStartDate.HasValue, x => x.CreateDate >= input.CreateStartDate.Value.ToDateTime(TimeOnly.MinValue))
			.WhereIf(input.CreateEndDate.HasValue, x => x.CreateDate < input.CreateEndDate.Value.AddDays(1).ToDateTime(TimeOnly.MinValue))
			.WhereIf(input.ComplateStartDate.HasValue, x => x.ComplateDate >= input.ComplateStartDate.Value.ToDateTime(TimeOnly.MinValue))
			.WhereIf(input.ComplateEndDate.HasValue, x => x.ComplateDate < input.ComplateEndDate.Value.AddDays(1).ToDateTime(TimeOnly.MinValue))
			.WhereIf(input.Status.HasValue, x => x.Status == input.Status)
			.OrderByDescending(x => x.CreateDate);
		// The count runs over the full filtered query before paging, so the total covers every
		// match and not just the rows on this page.
		long totalCount = query.Count();
		List<RefundOrders> pageList = query.PageBy(pageRequest).ToList();
		List<RefundOrdersPageResponseDto> dtos = base.ObjectMapper.Map<List<RefundOrders>, List<RefundOrdersPageResponseDto>>(pageList);
		response = new PagedResultDto<RefundOrdersPageResponseDto>(totalCount, dtos);
		return response;
	}

}
