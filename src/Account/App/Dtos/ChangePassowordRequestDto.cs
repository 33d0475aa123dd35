/*
 * Carries the current and new password for one password change request.
 */
namespace QuaviNia.XTime.Site.Account.App.Dtos
{
    public class ChangePassowordRequestDto
    {
        public string CurrentPassword { get; set; }

        public string NewPassword { get; set; }
    }
}
