namespace QuaviNia.XTime.Site.Site.Public.Dtos
{
    public class BrandsDto
    {
        public Guid Id { get; set; }
        public Guid ChannelId { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string ICO { get; set; }
        public string Code { get; set; }
        public string Initial { get; set; }
        public string Synopsis { get; set; }
        public Status Status { get; set; }
        public int Sort { get; set; }
    }

    public class BrandsPageDto : BrandsDto { }

    public class BrandsPageRequestDto : PagedRequestDto
    {
        public Guid ChannelId { get; set; }
        public string Initial { get; set; }
        public string Keyword { get; set; }
    }
}
