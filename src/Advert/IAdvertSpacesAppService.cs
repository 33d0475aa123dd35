/*
 * Application service contract for advert spaces with no declared operations.
 */
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Advert
{
    public interface IAdvertSpacesAppService : IApplicationService { }
}
