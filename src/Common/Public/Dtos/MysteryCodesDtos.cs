/*
 * Public mystery code DTOs: creation takes only Config and ExpirationDate, with no user or type.
 * The scene check response carries a SceneCodeStatus.
 */
using QuaviNia.XTime.Site.Common.Dtos;
using QuaviNia.XTime.Site.Enum;

namespace QuaviNia.XTime.Site.Common.Public.Dtos;

public class MysteryCodesCreateDto
{
    public List<MysteryCodesConfigDto> Config { get; set; }
    public DateTime ExpirationDate { get; set; }
}

public class MysteryCodesDto : Admin.Dtos.MysteryCodesDto { }

public class MysteryCodesCreateResponseDto : Admin.Dtos.MysteryCodesCreateResponseDto { }

public class CheckSceneCodeResponseDto
{
    public SceneCodeStatus Status { get; set; }
}
