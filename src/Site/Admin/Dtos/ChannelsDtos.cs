/*
 * Admin channel DTOs: update holds the editable fields, create adds SiteId and ModuleCode, and
 * every read or response DTO extends create with Id. Config is typed object here, while
 * ChannelsManager and the App DTO pass it as a string.
 */
namespace QuaviNia.XTime.Site.Site.Admin.Dtos
{
    public class ChannelsUpdateDto
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Synopsis { get; set; }
        public string ICO { get; set; }
        public string Thumb { get; set; }
        /// <summary>
        /// 栏目配置, stored as JSON
        /// </summary>
        public object Config { get; set; }
        public int Sort { get; set; }
    }

    public class ChannelsCreateDto : ChannelsUpdateDto
    {
        public Guid SiteId { get; set; }
        /// <summary>
        /// SiteId and ModuleCode are set only by ChannelsManager.CreateAsync, and updates leave
        /// them unchanged.
        /// </summary>
        public string ModuleCode { get; set; }
    }

    public class ChannelsDto : ChannelsCreateDto
    {
        public Guid Id { get; set; }
    }

    public class ChannelsPageDto : ChannelsDto { }

    public class ChannelsCreateResponseDto : ChannelsDto { }

    public class ChannelsUpdateResponseDto : ChannelsDto { }

    public class ChannelsDeleteResponseDto
    {
        public bool Result { get; set; }
    }

    public class ChannelsPageRequestDto : PagedRequestDto
    {
        public Guid SiteId { get; set; }
        public string Keyword { get; set; }
    }
}
