namespace QuaviNia.XTime.Site.Site.Public.Dtos
{
    public class ChannelsDto
    {
        public Guid Id { get; set; }
        public Guid SiteId { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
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
