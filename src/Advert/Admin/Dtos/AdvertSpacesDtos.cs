/*
 * Admin DTOs for advert spaces, layered by inheritance: the update shape holds the editable
 * fields, create adds client, code and type, the full DTO adds id, application name and creation
 * time, and the page row adds site and client names.
 */
using Volo.Abp.Application.Dtos;

namespace QuaviNia.XTime.Site.Advert.Admin.Dtos
{
    public class AdvertSpacesUpdateDto
    {
        public string Title { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int Status { get; set; }
        public int Sort { get; set; }
    }

    /// <summary>
    /// Client, code and type exist only from this level down, so an update through these DTOs
    /// cannot change them.
    /// </summary>
    public class AdvertSpacesCreateDto : AdvertSpacesUpdateDto
    {
        public Guid? ApplicationClientId { get; set; }
        public string Code { get; set; }
        public int AdvertSpaceType { get; set; }
    }

    public class AdvertSpacesDto : AdvertSpacesCreateDto
    {
        public Guid Id { get; set; }
        public string ApplicationName { get; set; }
        public DateTime CreationTime { get; set; }
    }

    public class AdvertSpacesPageDto : AdvertSpacesDto
    {
        public string AppSiteName { get; set; }
        public string AppClientName { get; set; }
    }

    public class AdvertSpacesCreateResponseDto : AdvertSpacesDto { }

    public class AdvertSpacesUpdateResponseDto : AdvertSpacesDto { }

    public class AdvertSpacesDeleteResponseDto
    {
        public bool Result { get; set; }
    }

    /// <summary>
    /// Paging and sorting come from the base class; ClientId is a string here, not a Guid.
    /// </summary>
    public class AdvertSpacePageRequestDto : PagedAndSortedResultRequestDto
    {
        public string ClientId { get; set; }
    }
}
