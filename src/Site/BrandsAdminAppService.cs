/*
 * Manages brands for authenticated callers: it looks one up by id, lists a channel's brands page
 * by page with optional filters, and creates, updates and deletes them. BrandsManager builds or
 * changes the entity, and the brand repository persists it. Category links are stored as separate
 * BrandCategories rows in their own repository. They are written only after the brand has been
 * saved with autoSave.
 */
using Microsoft.AspNetCore.Authorization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.ObjectMapping;
using QuaviNia.XTime.Site.Exceptions;
using QuaviNia.XTime.Site.Site.Admin.Dtos;
using QuaviNia.XTime.Site.Site.Manager;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 商品品牌
    /// </summary>
    [Authorize]
    public class BrandsAdminAppService : ApplicationService, IBrandsAdminAppService
    {
        /// <summary>
        /// Reads and persists Brands entities; every method here uses it.
        /// </summary>
        private readonly IBrandsRepository _brandsRepository;
        private readonly BrandsManager _brandsManager;
        /// <summary>
        /// Holds the brand-to-category link rows, keyed by BrandId, which InsertAsync and
        /// UpdateAsync rewrite.
        /// </summary>
        private readonly IBrandCategoriesRepository _brandsCategoriesRepository;

        public BrandsAdminAppService(IBrandsRepository brandsRepository, BrandsManager brandsManager, IBrandCategoriesRepository brandsCategoriesRepository)
        {
            _brandsRepository = brandsRepository;
            _brandsManager = brandsManager;
            _brandsCategoriesRepository = brandsCategoriesRepository;
        }

        /// <summary>
        /// 根据Id查询品牌
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task<BrandsDto> GetAsync(Guid id)
        {
            // Returns null rather than throwing when no brand has this id, hence the check below.
            var brands = await _brandsRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (brands == null)
            {
                throw new DataNotExistsErrorException(nameof(brands));
            }

            return ObjectMapper.Map<Brands, BrandsDto>(brands);
        }

        /// <summary>
        /// 分页查询品牌
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<PagedResultDto<BrandsPageDto>> GetPageAsync(BrandsPageRequestDto input)
        {
            var response = new PagedResultDto<BrandsPageDto>();

            // Turns the page size and the request DTO's own skip count into the ABP paging request
            // that PageBy consumes.
            var requestDto = new PagedAndSortedResultRequestDto
            {
                MaxResultCount = input.PageSize,
                SkipCount = input.GetSkipCount()
            };

            // Channel is always filtered, while status, initial and keyword apply only when
            // supplied. For example, Status 1 with Keyword "Ab" keeps that channel's brands whose
            // status cast to int is 1 and whose Name contains "Ab", and Initial must match
            // exactly.
            var query = (await _brandsRepository.GetQueryableAsync())
                .Where(x => x.ChannelId == input.ChannelId)
                .WhereIf(input.Status.HasValue, s => (int)s.Status == input.Status)
                .WhereIf(!string.IsNullOrEmpty(input.Initial), s => s.Initial == input.Initial)
                .WhereIf(!string.IsNullOrEmpty(input.Keyword), s => s.Name.Contains(input.Keyword!));

            // Counted before paging, so the total covers all matching brands and not just this
            // page.
            var count = query.Count();

            // Ordered by sort, then by id, so every page sees the same row order.
            var list = query.OrderByDescending(x => x.Sort).ThenBy(x => x.Id).PageBy(requestDto).ToList();

            var dtos = ObjectMapper.Map<List<Brands>, List<BrandsPageDto>>(list);


            response = new PagedResultDto<BrandsPageDto>(count, dtos);
  
            return response;
        }

        /// <summary>
        /// 新增品牌
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<BrandsCreateResponseDto> InsertAsync(BrandsCreateDto input)
        {
            var response = new BrandsCreateResponseDto();

            // The manager builds the entity from the scalar fields, and categories are handled
            // separately below.
            var model = await _brandsManager.CreateAsync(input.ChannelId, input.Name, input.Abbreviation, input.ICO, input.Code, input.Initial, input.Synopsis, input.Status, input.Sort);

            // Saved at once, so the brand row exists before the link rows that point at its Id.
            model = await _brandsRepository.InsertAsync(model, autoSave: true);

            List<BrandCategories> brandCategories = new();

            // A null or empty category list leaves brandCategories empty, so the insert below adds
            // no rows.
            if (input.Categories != null && input.Categories.Any())
            {
                foreach (var category in input.Categories)
                {
                     brandCategories.Add(new BrandCategories(model.Id, category));
                }
            }

            await _brandsCategoriesRepository.InsertManyAsync(brandCategories, autoSave: true);

            response = ObjectMapper.Map<Brands, BrandsCreateResponseDto>(model);

            // Echoed from the input rather than read back from storage, so a null input yields a
            // null list here.
            response.Categories = input.Categories;

            return response;
        }

        /// <summary>
        /// 更新品牌
        /// </summary>
        /// <param name="id"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual async Task<BrandsUpdateResponseDto> UpdateAsync(Guid id, BrandsUpdateDto input)
        {
            var response = new BrandsUpdateResponseDto();

            var model = await _brandsRepository.FirstOrDefaultAsync(x => x.Id == id);

            if (model == null)
            {
                // Unlike GetAsync, this exception carries the name "id".
                throw new DataNotExistsErrorException(nameof(id));
            }

            // ChannelId is not passed, so an update keeps the brand in its channel.
            model = await _brandsManager.UpdateAsync(model, input.Name, input.Abbreviation, input.ICO, input.Code, input.Initial, input.Synopsis, input.Status, input.Sort);

            model = await _brandsRepository.UpdateAsync(model);

            // Every existing link is removed first, so the update replaces the whole set, and a
            // null or empty Categories leaves the brand with no categories.
            await _brandsCategoriesRepository.DeleteAsync(x => x.BrandId == model.Id, autoSave: true);

            if (input.Categories != null && input.Categories.Any())
            {
                List<BrandCategories> brandCategories = new();

                foreach (var category in input.Categories)
                {
                    brandCategories.Add(new BrandCategories(model.Id, category));
                }

                await _brandsCategoriesRepository.InsertManyAsync(brandCategories, autoSave: true);
            }

            response = ObjectMapper.Map<Brands, BrandsUpdateResponseDto>(model);

            return response;
        }

        /// <summary>
        /// 删除品牌
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual async Task DeleteAsync(Guid id)
        {
            await _brandsRepository.DeleteAsync(id);
        }
    }
}
