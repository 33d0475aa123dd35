// Stand-in for Volo.Abp.Identity (domain entities): users, their roles and logins, and roles.
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Volo.Abp.Identity
{
    public class IdentityUser : FullAuditedAggregateRoot<Guid>, IMultiTenant, IHasExtraProperties
    {
        public virtual Guid? TenantId { get; set; }
        public virtual string? UserName { get; set; }
        public virtual string? NormalizedUserName { get; set; }
        public virtual string? Name { get; set; }
        public virtual string? Email { get; set; }
        public virtual bool EmailConfirmed { get; set; }
        public virtual string? PhoneNumber { get; set; }
        public virtual bool PhoneNumberConfirmed { get; set; }
        public virtual string? PasswordHash { get; set; }
        public virtual DateTimeOffset? LockoutEnd { get; set; }
        public virtual bool LockoutEnabled { get; set; }
        public virtual int AccessFailedCount { get; set; }
        public virtual ICollection<IdentityUserRole> Roles { get; protected set; } = new List<IdentityUserRole>();
        public virtual ICollection<IdentityUserLogin> Logins { get; protected set; } = new List<IdentityUserLogin>();
        public virtual ExtraPropertyDictionary ExtraProperties { get; protected set; } = new();

        protected IdentityUser() { }

        /// <summary>
        /// The constructor checks no argument and leaves NormalizedUserName unset, unlike ABP,
        /// which rejects nulls and fills the normalized user name and email from the given values.
        /// </summary>
        public IdentityUser(Guid id, string userName, string email, Guid? tenantId = null) : base(id)
        {
            UserName = userName;
            Email = email;
            TenantId = tenantId;
        }

        public virtual void SetPhoneNumber(string phoneNumber, bool confirmed)
        {
            PhoneNumber = phoneNumber;
            PhoneNumberConfirmed = confirmed;
        }

        public virtual void AddRole(Guid roleId)
        {
            if (!Roles.Any(r => r.RoleId == roleId))
            {
                Roles.Add(new IdentityUserRole { UserId = Id, RoleId = roleId });
            }
        }
    }

    public class IdentityUserRole
    {
        public virtual Guid UserId { get; set; }
        public virtual Guid RoleId { get; set; }
    }

    public class IdentityUserLogin
    {
        public virtual Guid UserId { get; set; }
        public virtual string LoginProvider { get; set; }
        public virtual string? ProviderKey { get; set; }
        public virtual string? ProviderDisplayName { get; set; }
    }

    public class IdentityRole : AggregateRoot<Guid>
    {
        public virtual string? Name { get; set; }
        public virtual string? NormalizedName { get; set; }
        public virtual bool IsDefault { get; set; }

        protected IdentityRole() { }

        /// <summary>
        /// NormalizedName stays null here, whereas ABP's constructor derives it from the name, so
        /// lookups by normalized name miss a role built this way until it is set.
        /// </summary>
        public IdentityRole(Guid id, string name) : base(id)
        {
            Name = name;
        }
    }
}
