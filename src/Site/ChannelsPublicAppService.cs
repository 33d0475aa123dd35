/*
 * Serves the public read of a single channel by id. It returns the Public.Dtos ChannelsDto mapped
 * from the stored entity.
 */
using System.Threading.Tasks;
using QuaviNia.XTime.Site.Site.Public.Dtos;
using System;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 客户端_栏目管理
    /// </summary>
    public class ChannelsPublicAppService : SiteAppService, IChannelsPublicAppService
    {
        private readonly IChannelsRepository _channelsRepository;

        public ChannelsPublicAppService(IChannelsRepository channelsRepository)
        {
            _channelsRepository = channelsRepository;
        }

        /// <summary>
        /// 获取指定栏目信息
        /// </summary>
        /// <param name="id">栏目Id</param>
        public virtual async Task<ChannelsDto> GetAsync(Guid id)
        {
            var response = new ChannelsDto();

            // The entity goes to the mapper as returned, with no separate not-found handling in
            // this method.
            var model = await _channelsRepository.GetAsync(id);

            // The mapped DTO replaces the empty one created at the start.
            response = ObjectMapper.Map<Channels, ChannelsDto>(model);

            return response;
        }
    }
}
