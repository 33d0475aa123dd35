/*
 * Serves read-only brand queries, a lookup by id and a paged listing for a channel. The class has
 * no authorization attribute, and the listing returns only brands whose status is Normal. Both
 * methods read through the brand repository and map the results to DTOs with ObjectMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site.Public.Dtos;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 商品品牌
    /// </summary>
    public class BrandsPublicAppService : SiteAppService, IBrandsPublicAppService
    {
        private readonly IBrandsRepository _brandsRepository;

        public BrandsPublicAppService(IBrandsRepository brandsRepository)
        {
            _brandsRepository = brandsRepository;
        }

        /// <summary>
        /// 根据Id查询品牌
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<BrandsDto> GetAsync(Guid id)
        {
            var response = new BrandsDto();

            // Returns null when the id is unknown, which the check below turns into
            // DataNotExistsErrorException.
            var sites = await _brandsRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (sites == null)
            {
                throw new DataNotExistsErrorException(nameof(sites));
            }

            response = ObjectMapper.Map<Brands, BrandsDto>(sites);

            return response;
        }

        /// <summary>
        /// 分页查询品牌
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<BrandsPageDto>> GetPageAsync(BrandsPageRequestDto input)
        {
            var response = new PagedResultDto<BrandsPageDto>();

            var requestDto = new PagedAndSortedResultRequestDto
            {
                MaxResultCount = input.PageSize,
                SkipCount = input.GetSkipCount()
            };

            // The order by descending Sort is applied first, and the later Where filters keep that
            // order. Channel and Normal status are always required, an initial must match exactly,
            // and a keyword is a substring match on Name.
            var query = (await _brandsRepository.GetQueryableAsync())
                .OrderByDescending(x => x.Sort)
                .Where(x => x.ChannelId == input.ChannelId)
                .Where(x => x.Status == Status.Normal)
                .WhereIf(!string.IsNullOrEmpty(input.Initial), x => x.Initial == input.Initial)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Name.Contains(input.Keyword!));




            // Counted before paging, so the total covers every visible brand in the channel that
            // matches the filters.
            var count = query.Count();

            // Skips and takes rows according to the page settings built above.
            var list = query.PageBy(requestDto).ToList();

            var dtos = ObjectMapper.Map<List<Brands>, List<BrandsPageDto>>(list);


            response = new PagedResultDto<BrandsPageDto>(count, dtos);

            return response;
        }
    }
}
