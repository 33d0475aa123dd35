using QuaviNia.XTime.Site.Enum.User;

namespace QuaviNia.XTime.Site.User.App.Dtos;
public class UserRelationshipsPageRequestDto : PagedRequestDto { }

public class UserRelationshipsPageResponseDto
{
    public Guid Id { get; set; }
    public Guid InviterId { get; set; }
    public string InviterName { get; set; }
    public int Layer { get; set; }
    public UserRelationshipStatus Status { get; set; }
    public DateTime CreateDate { get; set; }
}
