/*
 * Returns regions filtered by parent, level and name keyword, mapped to list DTOs inside a
 * response envelope. Exceptions are caught and reported through the envelope's message rather than
 * thrown.
 */
using System.Threading.Tasks;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using Volo.Abp.Application.Services;
using System.Collections.Generic;
using System.Linq;

namespace QuaviNia.XTime.Site.Admin.Common;

public class RegionsAdminAppService : ApplicationService
{
    private readonly IRegionsRepository _regionsRepository;

    public RegionsAdminAppService(IRegionsRepository regionsRepository)
    {
        _regionsRepository = regionsRepository;
    }

    public virtual async Task<ResponseData<List<RegionsListResponseDto>>> GetListAsync(RegionsListRequestDto input)
    {
        var response = new ResponseData<List<RegionsListResponseDto>>();

        try
        {
            // Each filter applies only when its input is set. A ParentId or Level of zero or less,
            // or an empty keyword, drops that condition, so a request with none set returns every
            // region.
            var query = (await _regionsRepository.GetQueryableAsync())
                .WhereIf(input.ParentId > 0, x => x.ParentId == input.ParentId)
                .WhereIf(input.Level > 0, x => x.Level == input.Level)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), x => x.Name.Contains(input.Keyword));

            var regionsList = query.ToList();
            response.Data = ObjectMapper.Map<List<Regions>, List<RegionsListResponseDto>>(regionsList);
            // Status is set only after the query and mapping succeed. When either throws, only
            // Message is filled.
            response.Status = ResponseStatus.SUCCESS;
        }
        catch (System.Exception ex)
        {
            response.Message = ex.Message;
        }

        return response;
    }
}
