// Stand-in for Volo.Abp.AuditLogging: the audit log entity that the admin profile maps from.
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.AuditLogging
{
    public class AuditLog : AggregateRoot<Guid>
    {
    }
}
