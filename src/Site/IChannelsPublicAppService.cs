/*
 * Public channel contract that returns one channel by id, in the same shape as the app contract.
 */
using QuaviNia.XTime.Site.Site.Public.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Site
{
    public interface IChannelsPublicAppService : IApplicationService
    {
        Task<ChannelsDto> GetAsync(Guid id);
    }
}
