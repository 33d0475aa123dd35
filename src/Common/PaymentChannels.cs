/*
 * Payment channel entity with a Guid key and only a Name.
 */
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Common;

public class PaymentChannels : Entity<Guid>
{
    public string Name { get; set; }
}
