/*
 * Admin-side brand DTOs built by inheritance: the update shape holds the editable fields plus
 * category ids, create adds ChannelId, and the create response adds Id on top of that. The read
 * DTO is a separate flat shape without Categories.
 */
namespace QuaviNia.XTime.Site.Site.Admin.Dtos
{
    public class BrandsUpdateDto
    {
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string ICO { get; set; }
        public string Code { get; set; }
        public string Initial { get; set; }
        public string Synopsis { get; set; }
        public Status Status { get; set; }
        public int Sort { get; set; }
        /// <summary>
        /// 分类Id
        /// </summary>
        public List<Guid> Categories { get; set; }
    }

    public class BrandsCreateDto : BrandsUpdateDto
    {
        /// <summary>
        /// ChannelId lives only on create because BrandsManager.UpdateAsync never changes it.
        /// </summary>
        public Guid ChannelId { get; set; }
    }

    public class BrandsCreateResponseDto : BrandsCreateDto
    {
        public Guid Id { get; set; }
    }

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

    public class BrandsUpdateResponseDto : BrandsDto { }

    public class BrandsPageRequestDto : Public.Dtos.BrandsPageRequestDto
    {
        /// <summary>
        /// Nullable int rather than the Status enum, so its values follow the enum's integers:
        /// Normal 0 and Disabled 1.
        /// </summary>
        public int? Status { get; set; }
    }
}
