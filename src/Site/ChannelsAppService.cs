/*
 * Serves the client-facing read of a single channel. It loads the channel by id through the
 * channels repository and maps it to the App.Dtos ChannelsDto.
 */
using System;
using System.Threading.Tasks;
using QuaviNia.XTime.Site.Site.App.Dtos;
using QuaviNia.XTime.Site.Exceptions;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 客户端_栏目管理
    /// </summary>
    public class ChannelsAppService : SiteAppService, IChannelsAppService
    {
        private readonly IChannelsRepository _channelsRepository;
        public ChannelsAppService(IChannelsRepository repository)
        {
            _channelsRepository = repository;
        }

        /// <summary>
        /// 获取指定栏目信息
        /// </summary>
        /// <param name="id">栏目Id</param>
        public virtual async Task<ChannelsDto> GetAsync(Guid id)
        {
            var response = new ChannelsDto();

            // A null result is reported as DataNotExistsErrorException, with the id's string form
            // as its text.
            var model = await _channelsRepository.GetAsync(id);

            if (model == null)
            {
                throw new DataNotExistsErrorException(id.ToString());
            }

            // The mapped DTO replaces the empty one created at the start.
            response = ObjectMapper.Map<Channels, ChannelsDto>(model);

            return response;
        }
    }
}
