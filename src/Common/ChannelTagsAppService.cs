/*
 * Holds the channel tag repository for a site application service that defines no operations of
 * its own, so it only receives the repository through its constructor.
 */
using QuaviNia.XTime.Site.Common;
using Volo.Abp.Domain.Repositories;
using Microsoft.AspNetCore.Authorization;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.Site.Common
{
    public class ChannelTagsAppService: SiteAppService, IChannelTagsAppService
    {
        private readonly IChannelTagsRepository _channelTagsRepository;

        public ChannelTagsAppService(
            IChannelTagsRepository channelTagsRepository)
        {
            _channelTagsRepository = channelTagsRepository;
        }
    }
}
