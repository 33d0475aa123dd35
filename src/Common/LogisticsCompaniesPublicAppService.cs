/*
 * Gives authenticated users a paged list of enabled logistics companies, optionally narrowed by a
 * name keyword and ordered by Sort from highest to lowest. It builds the query from the repository
 * and counts all matches. It then applies the page window and maps the loaded entities to page
 * DTOs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Common.Public.Dtos;
using QuaviNia.XTime.Site.Enum;

namespace QuaviNia.XTime.Site.Common
{
    [Authorize]
    public class LogisticsCompaniesPublicAppService : SiteAppService, ILogisticsCompaniesPublicAppService
    {
        private readonly ILogisticsCompaniesRepository _logisticsCompaniesRepository;

        public LogisticsCompaniesPublicAppService(ILogisticsCompaniesRepository logisticsCompaniesRepository)
        {
            _logisticsCompaniesRepository = logisticsCompaniesRepository;
        }

        /// <summary>
        /// ByGetPage的分页查询
        /// </summary>
        public virtual async Task<PagedResultDto<LogisticsCompaniesPageDto>> GetPageAsync(LogisticsCompaniesPageRequestDto input)
        {
            var response = new PagedResultDto<LogisticsCompaniesPageDto>();

            var requestDto = new PagedAndSortedResultRequestDto();
            requestDto.MaxResultCount = input.PageSize; 
            requestDto.SkipCount = input.GetSkipCount(); 
            var query = await _logisticsCompaniesRepository.GetQueryableAsync();
            // The Enable status filter separates this list from the admin one, which returns
            // companies of every status. A null or empty keyword adds no name condition.
            query = query.Where(x => x.Status == LogisticsCompaniesStatus.Enable)
                 .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Name.Contains(input.Keyword))
                 .OrderByDescending(x => x.Sort);

            // The total is taken from the filtered query before PageBy, so it counts all enabled
            // matches rather than only the rows on this page.
            var count = query.Count();

            // 分页
            var request = query
                .PageBy(requestDto);
            var list = request.ToList();
            var dtos = ObjectMapper.Map<List<LogisticsCompanies>, List<LogisticsCompaniesPageDto>>(list);
            response = new PagedResultDto<LogisticsCompaniesPageDto>(
                count,
                dtos
            );
            return response;
        }
    }
}
