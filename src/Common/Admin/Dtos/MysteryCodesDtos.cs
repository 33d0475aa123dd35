/*
 * Admin DTOs for mystery codes. The create input holds a key/value Config list, an optional owner,
 * a type and an expiry, and the read shape adds the Id and the Code string.
 */
using QuaviNia.XTime.Site.Common.Dtos;
using QuaviNia.XTime.Site.Enum.MysteryCode;

namespace QuaviNia.XTime.Site.Common.Admin.Dtos;

public class MysteryCodesCreateDto
{
    public List<MysteryCodesConfigDto> Config { get; set; }
    public Guid? UserId { get; set; }
    public MysteryCodeType Type { get; set; }
    public DateTime ExpirationDate { get; set; }
}

public class MysteryCodesDto : MysteryCodesCreateDto
{
    public Guid Id { get; set; }
    public string Code { get; set; }
}

public class MysteryCodesCreateResponseDto : MysteryCodesDto { }
