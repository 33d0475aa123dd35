namespace QuaviNia.XTime.Site.User.App.Dtos;
public class UserPointsAccountsDto
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public decimal TotalPoints { get; set; }
    public decimal NormalPoints { get; set; }
    public decimal ExchangeMoneyPoints { get; set; }
}
