namespace QuaviNia.XTime.Site.User.App.Dtos;
public class UserLoginProviderDto
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public Guid ApplicationClientId { get; set; }
}
