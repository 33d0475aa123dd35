/*
 * Admin site DTOs: create and update share one field set that matches SitesManager's parameters
 * one for one, and the read and response shapes add only Id.
 */
namespace QuaviNia.XTime.Site.Site.Admin.Dtos
{
    public class SitesUpdateDto
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Title { get; set; }
        public string Domain { get; set; }
        public string Synopsis { get; set; }
        public string Logo { get; set; }
        public string CompanyName { get; set; }
        public string CompanyAddress { get; set; }
        public string CompanyTel { get; set; }
        public string CompanyEmail { get; set; }
        public string QQ { get; set; }
        public string WeChat { get; set; }
        public string Copyright { get; set; }
        public string SEOTitle { get; set; }
        public string SEOKeyword { get; set; }
        public string SEODescription { get; set; }
        /// <summary>
        /// Status defaults to Normal when omitted, since Normal is the enum's zero value.
        /// </summary>
        public Status Status { get; set; }
        public int Sort { get; set; }
    }

    public class SitesCreateDto : SitesUpdateDto { }

    public class SitesDto : SitesUpdateDto
    {
        public Guid Id { get; set; }
    }

    public class SitesPageDto : SitesDto { }

    public class SitesCreateResponseDto : SitesDto { }

    public class SitesUpdateResponseDto : SitesDto { }

    public class SitesPageRequestDto : PagedRequestDto
    {
        /// <summary>
        /// Nullable, so a page request can leave the status unset, unlike the non-nullable Status
        /// on create and update.
        /// </summary>
        public Status? Status { get; set; }
        public string Keyword { get; set; }
    }
}
