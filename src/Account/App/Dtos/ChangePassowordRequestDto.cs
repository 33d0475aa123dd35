namespace QuaviNia.XTime.Site.Account.App.Dtos
{
    public class ChangePassowordRequestDto
    {
        public string NewPassword { get; set; }
    }
}
