/*
 * Application service for brand categories that holds an injected IBrandCategoriesRepository but
 * declares no operations beyond those inherited from SiteAppService.
 */
using AutoMapper.Internal.Mappers;
using Microsoft.Extensions.Configuration;
using Volo.Abp.Caching;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Uow;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 品牌分类服务
    /// </summary>
    public class BrandCategoriesAppService : SiteAppService, IBrandCategoriesAppService
    {
        private readonly IBrandCategoriesRepository _repository;

        public BrandCategoriesAppService(IBrandCategoriesRepository repository)
        {
            _repository = repository;
        }
    }
}
