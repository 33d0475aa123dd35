/*
 * Builds and edits Sites: creation fills a fresh entity, while update loads the existing one by id
 * and fails if it is missing. Both paths go through Set, so the field list lives in one place.
 * Neither path saves the entity, so the caller must persist it.
 */
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.Site.Manager
{
    public class SitesManager : DomainService
    {
        /// <summary>
        /// Used only by UpdateAsync; creation never touches the repository.
        /// </summary>
        private readonly ISitesRepository _sitesRepository;

        public SitesManager(ISitesRepository sitesRepository)
        {
            _sitesRepository = sitesRepository;
        }

        public virtual Task<Sites> CreateAsync(string name, string code, string title, string domain, string synopsis, string logo,
            string companyName, string companyAddress, string companyTel, string companyEmail, string qq, string weChat, string copyright,
            string seoTitle, string seoKeyword, string seoDescription, Status status, int sort)
        {
            // Set runs synchronously, so its result is wrapped in a completed task; Set does not
            // touch TenantId or Id.
            return Task.FromResult(Set(new Sites(), name, code, title, domain, synopsis, logo, companyName, companyAddress, companyTel,
                companyEmail, qq, weChat, copyright, seoTitle, seoKeyword, seoDescription, status, sort));
        }

        public virtual async Task<Sites> UpdateAsync(Guid id, string name, string code, string title, string domain, string synopsis, string logo,
            string companyName, string companyAddress, string companyTel, string companyEmail, string qq, string weChat, string copyright,
            string seoTitle, string seoKeyword, string seoDescription, Status status, int sort)
        {
            // FindAsync yields null for an unknown id, and that null becomes a
            // DataNotExistsErrorException naming the id parameter.
            var site = await _sitesRepository.FindAsync(id) ?? throw new DataNotExistsErrorException(nameof(id));

            return Set(site, name, code, title, domain, synopsis, logo, companyName, companyAddress, companyTel,
                companyEmail, qq, weChat, copyright, seoTitle, seoKeyword, seoDescription, status, sort);
        }

        /// <summary>
        /// Overwrites every listed field with the given value, nulls included, so callers must pass
        /// the current values of fields they mean to keep; adding a Sites field means extending
        /// this signature and both callers.
        /// </summary>
        private static Sites Set(Sites site, string name, string code, string title, string domain, string synopsis, string logo,
            string companyName, string companyAddress, string companyTel, string companyEmail, string qq, string weChat, string copyright,
            string seoTitle, string seoKeyword, string seoDescription, Status status, int sort)
        {
            site.Name = name;
            site.Code = code;
            site.Title = title;
            site.Domain = domain;
            site.Synopsis = synopsis;
            site.Logo = logo;
            site.CompanyName = companyName;
            site.CompanyAddress = companyAddress;
            site.CompanyTel = companyTel;
            site.CompanyEmail = companyEmail;
            site.QQ = qq;
            site.WeChat = weChat;
            site.Copyright = copyright;
            site.SEOTitle = seoTitle;
            site.SEOKeyword = seoKeyword;
            site.SEODescription = seoDescription;
            site.Status = status;
            site.Sort = sort;
            return site;
        }
    }
}
