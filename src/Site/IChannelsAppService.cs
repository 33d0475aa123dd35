/*
 * App-side channel contract that returns one channel, with Config as a JSON string.
 */
using QuaviNia.XTime.Site.Site.App.Dtos;
using Volo.Abp.Application.Services;

namespace QuaviNia.XTime.Site.Site
{
    public interface IChannelsAppService : IApplicationService
    {
        Task<ChannelsDto> GetAsync(Guid id);
    }
}
