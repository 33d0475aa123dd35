// Stand-in for Volo.Abp.AuditLogging: the audit log entity, with the members the audit-log page DTO maps from.
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.AuditLogging
{
    public class AuditLog : AggregateRoot<Guid>
    {
        public virtual string ApplicationName { get; set; }
        public virtual Guid? UserId { get; set; }
        public virtual string UserName { get; set; }
        public virtual DateTime ExecutionTime { get; set; }
        public virtual int ExecutionDuration { get; set; }
        public virtual string ClientIpAddress { get; set; }
        public virtual string HttpMethod { get; set; }
        public virtual string Url { get; set; }
        public virtual int? HttpStatusCode { get; set; }
    }
}
