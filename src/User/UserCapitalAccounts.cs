using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户资金账户
/// </summary>
public class UserCapitalAccounts : Entity<Guid>
{
    public Guid UserId { get; set; }
}
