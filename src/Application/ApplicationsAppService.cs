/*
 * Application service that only keeps an applications repository injected through its constructor
 * and exposes no method of its own.
 */
using Volo.Abp.Domain.Repositories;

namespace QuaviNia.XTime.Site.Application
{
    /// <summary>
    /// 探索服务
    /// </summary>
    public class ApplicationsAppService : SiteAppService, IApplicationsAppService
    {
        private readonly IApplicationsRepository _repository;

        public ApplicationsAppService(IApplicationsRepository repository)
        {
            _repository = repository;
        }
    }
}
