namespace QuaviNia.XTime.Site.User.App.Dtos;
public class UserCapitalLogsPageRequestDto : PagedRequestDto { }

public class UserCapitalLogsPageDto : UserLogsPageDto
{
    public decimal OriginalCapital { get; set; }
    public decimal CurrentCapital { get; set; }
}
