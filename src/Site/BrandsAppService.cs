/*
 * Holds an injected brand repository for a brand application service that declares no operations
 * of its own.
 */
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 商品品牌
    /// </summary>
    public class BrandsAppService : SiteAppService, IBrandsAppService
    {
        private readonly IBrandsRepository _repository;

        public BrandsAppService(IBrandsRepository repository)
        {
            _repository = repository;
        }
    }
}
