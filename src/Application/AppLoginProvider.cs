/*
 * Builds an app login provider string from the request, registered as a transient service.
 */
using System.Threading.Tasks;
using Volo.Abp.Application.Services;
using Volo.Abp.DependencyInjection;
using QuaviNia.XTime.Site.Application.App.Dtos;
namespace QuaviNia.XTime.Site.Application
{
    public class AppLoginProvider : ApplicationService, IAppLoginProvider, ITransientDependency
    {
        public virtual Task<string> GetProviderAsync(AppProviderRequestDto input)
        {
            // Joins the two values with no separator, so "ab" and "12" give "ab12".
            return Task.FromResult(input.AppCode + input.PlatformAppId);
        }
    }
}
