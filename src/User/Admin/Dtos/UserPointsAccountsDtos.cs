namespace QuaviNia.XTime.Site.User.Admin.Dtos;
public class UserPointsAccountsPageRequestDto : PagedRequestDto
{
    /// <summary>
    /// 用户名
    /// </summary>
    public string Keyword { get; set; }
}

public class UserPointsAccountsPageDto
{
    public Guid UserId { get; set; }
    public string UserName { get; set; }
    public decimal TotalPoints { get; set; }
    public decimal NormalPoints { get; set; }
    public decimal ExchangeMoneyPoints { get; set; }
}
