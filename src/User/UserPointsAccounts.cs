using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.User;
/// <summary>
/// 用户积分账户
/// </summary>
public class UserPointsAccounts : Entity<Guid>
{
    public Guid UserId { get; set; }
    public decimal TotalPoints { get; set; }
    public decimal NormalPoints { get; set; }
    public decimal ExchangeMoneyPoints { get; set; }
}
