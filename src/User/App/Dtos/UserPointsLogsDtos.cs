namespace QuaviNia.XTime.Site.User.App.Dtos;
public class UserPointsLogsPageRequestDto : PagedRequestDto { }

public class UserPointsLogsPageDto : UserLogsPageDto
{
    public decimal OriginalPoints { get; set; }
    public decimal CurrentPoints { get; set; }
}
