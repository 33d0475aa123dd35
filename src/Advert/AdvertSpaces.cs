/*
 * Advert space aggregate with creation auditing; every field is a plain settable property with no
 * rules of its own.
 */
using Volo.Abp.Domain.Entities.Auditing;

namespace QuaviNia.XTime.Site.Advert
{
    /// <summary>
    /// 推荐位
    /// </summary>
    public class AdvertSpaces : CreationAuditedAggregateRoot<Guid>
    {
        public Guid? ApplicationClientId { get; set; }
        /// <summary>
        /// AdvertSpacesManager.CreateAsync fills this from the client's application and leaves it
        /// null when no client or application is found.
        /// </summary>
        public string ApplicationName { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int AdvertSpaceType { get; set; }
        public int Status { get; set; }
        public int Sort { get; set; }
    }
}
