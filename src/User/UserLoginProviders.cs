using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户登录提供者（Id 即登录的 ProviderKey）
/// </summary>
public class UserLoginProviders : Entity<Guid>
{
    protected UserLoginProviders() { }
    public UserLoginProviders(Guid id) : base(id) { }
    public Guid UserId { get; set; }
    public Guid ApplicationClientId { get; set; }
}
