/*
 * Serves a page of visible navigation entries for one application client; the class carries no
 * [Authorize] attribute. GetPageAsync first checks that the client exists and, if asked, turns a
 * parent code into a parent id. It then builds one filtered, sorted query, counts every match
 * before taking the requested page, and maps that page to DTOs.
 */
using Microsoft.AspNetCore.Authorization;
using System;
using System.Collections.Generic;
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
    ///   站点-导航公开应用程序服务
    /// </summary>
    public class NavigationsPublicAppService : SiteAppService, INavigationsPublicAppService
    {
        private readonly INavigationsRepository _navigationRepository;
        private readonly IApplicationClientsRepository _applicationClientsRepository;
        public NavigationsPublicAppService(INavigationsRepository navigationRepository,
            IApplicationClientsRepository applicationClientsRepository)
        {
            _navigationRepository = navigationRepository;
            _applicationClientsRepository = applicationClientsRepository;
        }

        /// <summary>
        ///   获取导航分页列表
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<NavigationsPageResponseDto>> GetPageAsync(NavigationsPageRequestDto input)
        {
            var response = new PagedResultDto<NavigationsPageResponseDto>();
            var requestDto = new PagedAndSortedResultRequestDto();

            // An unknown ApplicationClientId fails here with DataNotExistsErrorException before
            // any navigation is read.
            var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Id == input.ApplicationClientId);
            if(applicationClient == null)
                throw new DataNotExistsErrorException(nameof(applicationClient));

            requestDto.MaxResultCount = input.PageSize;
            requestDto.SkipCount = input.GetSkipCount();

            var navigationQueryable = await _navigationRepository.GetQueryableAsync();
            // A parent code is used only when no parent id was supplied, so a non-empty ParentId
            // always wins and the code is ignored. Codes match case-insensitively within the same
            // client, so ParentCode "Footer" finds a stored "footer".
            if (!string.IsNullOrEmpty(input.ParentCode) && (input.ParentId == null || input.ParentId == Guid.Empty))
            {
                var parent = await _navigationRepository.FirstOrDefaultAsync(x => x.ApplicationClientId == applicationClient.Id && x.Code.ToLower() == input.ParentCode.ToLower());
                if (parent != null)
                {
                    // Writing the id back into input lets the WhereIf below filter children by
                    // this parent.
                    input.ParentId = parent.Id;
                }
                else
                {
                    // An unmatched code returns an empty result rather than falling through to the
                    // unfiltered list.
                    return response;
                }
            }

            // Without a parent id, every shown entry of the client at any level is included. The
            // keyword is a substring match on Title, and larger Sort values come first.
            var query = navigationQueryable
                .Where(x=>x.ApplicationClientId == applicationClient.Id)
                .WhereIf(input.ParentId != null && input.ParentId != Guid.Empty, x => x.ParentId == input.ParentId)
                .Where(x => x.IsShow == true)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Title.Contains(input.Keyword))
                .OrderByDescending(x => x.Sort);
            // Counted before paging so TotalCount covers all matches, not just this page.
            var count = query.Count();

            var list = query.PageBy(requestDto).ToList();
            var dtos = ObjectMapper.Map<List<Navigations>, List<NavigationsPageResponseDto>>(list);
            response = new PagedResultDto<NavigationsPageResponseDto>(count, dtos);

            return response;
        }
    }
}
