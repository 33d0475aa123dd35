using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Site
{
    /// <summary>
    /// 栏目
    /// </summary>
    public class Channels : AggregateRoot<Guid>
    {
        public Guid SiteId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// 栏目名称, kept equal to Title by ChannelsManager.
        /// </summary>
        public string ChannelName { get; set; }
        public string SubTitle { get; set; }
        public string Synopsis { get; set; }
        public string ICO { get; set; }
        public string Thumb { get; set; }
        public string ModuleCode { get; set; }
        /// <summary>
        /// JSON
        /// </summary>
        public string Config { get; set; }
        public int Sort { get; set; }
    }
}
