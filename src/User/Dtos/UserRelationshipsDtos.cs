using QuaviNia.XTime.Site.Enum.User;

namespace QuaviNia.XTime.Site.User.Dtos;
public class UserRelationshipsCreateDto
{
    public Guid UserId { get; set; }
    public string InviterCode { get; set; }
    public UserRelationshipStatus Status { get; set; }
}

public class UserRelationshipsCreateResponseDto
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public Guid InviterId { get; set; }
    public int Layer { get; set; }
    public UserRelationshipStatus Status { get; set; }
    public DateTime CreateDate { get; set; }
}
