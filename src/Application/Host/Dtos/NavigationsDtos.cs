/*
 * Host-side navigation DTOs, which also serve as the base of the admin ones. The update shape
 * carries every editable field, ParentId included, and create adds the owning client. Responses
 * add Id, ApplicationId and SiteId. NavigationsManager takes ApplicationId from the client, and
 * SiteId is absent from the host create input. Paging and listing are scoped to one client.
 */
using QuaviNia.XTime.Enum;

namespace QuaviNia.XTime.Site.Application.Host.Dtos;

public class NavigationsUpdateDto
{
    public string Title { get; set; }
    public string Code { get; set; }
    public string ICO { get; set; }
    public string Url { get; set; }
    public string Parameter { get; set; }
    public string Permission { get; set; }
    public string PageFilePath { get; set; }
    /// <summary>
    /// A null ParentId is a valid value, and NavigationsManager stores it unchanged.
    /// </summary>
    public Guid? ParentId { get; set; }
    public TargetType TargetType { get; set; }
    public int PageType { get; set; }
    public bool IsShow { get; set; }
    public bool IsRecommend { get; set; }
    public bool CacheAble { get; set; }
    public string Highlight { get; set; }
    public string Redirect { get; set; }
    public string Meta { get; set; }
    public string MetaUrl { get; set; }
    public int Sort { get; set; }
}

public class NavigationsCreateDto : NavigationsUpdateDto
{
    public Guid ApplicationClientId { get; set; }
}

public class NavigationsDto : NavigationsCreateDto
{
    public Guid Id { get; set; }
    public Guid ApplicationId { get; set; }
    public Guid? SiteId { get; set; }
}

public class NavigationsPageResponseDto : NavigationsDto { }

public class NavigationsCreateResponseDto : NavigationsDto { }

public class NavigationsUpdateResponseDto : NavigationsDto { }

public class NavigationsPageRequestDto : PagedRequestDto
{
    public Guid ApplicationClientId { get; set; }
    public Guid? ParentId { get; set; }
    public string Keyword { get; set; }
}

public class NavigationsListRequestDto
{
    public Guid ApplicationClientId { get; set; }
}

/// <summary>
/// Of these two fields, NavigationsManager.UpdateParentIdAsync takes only ParentId.
/// </summary>
public class NavigationsUpdateParentIdRequestDto
{
    public Guid? ParentId { get; set; }
    public int Index { get; set; }
}
