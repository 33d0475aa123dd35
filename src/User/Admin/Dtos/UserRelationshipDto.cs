namespace QuaviNia.XTime.Site.User.Admin.Dtos;
public class UserRelationshipDto
{
    public Guid InviterId { get; set; }
    public int Layer { get; set; }
}
