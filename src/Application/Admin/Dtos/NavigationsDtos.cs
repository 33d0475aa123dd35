/*
 * Admin navigation DTOs reuse the host shapes unchanged and add a site id where the admin side
 * works per site: a Guid on create and paging, nullable when listing.
 */
namespace QuaviNia.XTime.Site.Application.Admin.Dtos;

/// <summary>
/// The update shape carries no site id, so a navigation's site is fixed at creation.
/// </summary>
public class NavigationsUpdateDto : Host.Dtos.NavigationsUpdateDto { }

public class NavigationsCreateDto : Host.Dtos.NavigationsCreateDto
{
    public Guid SiteId { get; set; }
}

public class NavigationsDto : Host.Dtos.NavigationsDto { }

public class NavigationsPageResponseDto : Host.Dtos.NavigationsDto { }

public class NavigationsCreateResponseDto : Host.Dtos.NavigationsDto { }

public class NavigationsUpdateResponseDto : Host.Dtos.NavigationsDto { }

public class NavigationsPageRequestDto : Host.Dtos.NavigationsPageRequestDto
{
    public Guid SiteId { get; set; }
}

public class NavigationsListRequestDto : Host.Dtos.NavigationsListRequestDto
{
    public Guid? SiteId { get; set; }
}

public class NavigationsUpdateParentIdRequestDto : Host.Dtos.NavigationsUpdateParentIdRequestDto { }
