/*
 * Front-end site service that only holds a site repository and defines no methods of its own.
 */
using Microsoft.AspNetCore.Authorization;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 前端-站点管理
    /// </summary>
    public class SitesAppService : SiteAppService, ISitesAppService
    {
        private readonly ISitesRepository _repository;

        public SitesAppService(ISitesRepository repository)
        {
            _repository = repository;
        }
    }
}
