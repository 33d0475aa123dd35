/*
 * Site application service contract declaring no operations beyond IApplicationService.
 */
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Site
{
    public interface ISitesAppService : IApplicationService
    {
    }
}
