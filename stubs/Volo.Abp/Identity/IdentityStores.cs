// Stand-in for Volo.Abp.Identity (stores): ASP.NET Core Identity user and role stores over EF Core (the host's DbContext).
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;

namespace Volo.Abp.Identity
{
    /// <summary>Create, update, delete and find by id of a user or role over the host's DbContext.</summary>
    public abstract class EfCoreIdentityStore<TEntity> where TEntity : class, IEntity<Guid>
    {
        protected readonly DbContext _db;

        protected EfCoreIdentityStore(DbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// Always reports success, so a concurrency conflict in SaveChangesAsync escapes as an EF
        /// Core exception, unlike ABP's stores, which turn it into a failed IdentityResult.
        /// </summary>
        protected async Task<IdentityResult> SaveAsync(CancellationToken ct)
        {
            await _db.SaveChangesAsync(ct);
            return IdentityResult.Success;
        }

        public virtual Task<IdentityResult> CreateAsync(TEntity entity, CancellationToken ct)
        {
            _db.Add(entity);
            return SaveAsync(ct);
        }

        public Task<IdentityResult> UpdateAsync(TEntity entity, CancellationToken ct)
        {
            if (_db.Entry(entity).State == EntityState.Detached)
            {
                _db.Update(entity);
            }
            return SaveAsync(ct);
        }

        public Task<IdentityResult> DeleteAsync(TEntity entity, CancellationToken ct)
        {
            _db.Remove(entity);
            return SaveAsync(ct);
        }

        protected Task<IdentityRole> FindRoleAsync(string normalizedRoleName, CancellationToken ct)
            => _db.Set<IdentityRole>().FirstOrDefaultAsync(r => r.NormalizedName == normalizedRoleName, ct);

        /// <summary>
        /// An id that is not a Guid gives null here, unlike ABP's stores, which parse it with
        /// Guid.Parse and so throw.
        /// </summary>
        public Task<TEntity> FindByIdAsync(string entityId, CancellationToken ct)
            => Guid.TryParse(entityId, out var id) ? _db.Set<TEntity>().FirstOrDefaultAsync(e => e.Id == id, ct) : Task.FromResult<TEntity>(null);

        public void Dispose() { }
    }

    public class IdentityUserStore : EfCoreIdentityStore<IdentityUser>, IUserPasswordStore<IdentityUser>, IUserRoleStore<IdentityUser>, IUserLoginStore<IdentityUser>, IUserLockoutStore<IdentityUser>
    {
        public IdentityUserStore(DbContext db) : base(db)
        {
        }

        private IQueryable<IdentityUser> Users => _db.Set<IdentityUser>();

        public override Task<IdentityResult> CreateAsync(IdentityUser user, CancellationToken ct)
        {
            user.CreationTime = DateTime.Now;
            return base.CreateAsync(user, ct);
        }

        public Task<IdentityUser> FindByNameAsync(string normalizedUserName, CancellationToken ct)
            => Users.FirstOrDefaultAsync(u => u.NormalizedUserName == normalizedUserName, ct);

        public Task<string> GetUserIdAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.Id.ToString());

        public Task<string> GetUserNameAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.UserName);

        public Task SetUserNameAsync(IdentityUser user, string userName, CancellationToken ct)
        {
            user.UserName = userName;
            return Task.CompletedTask;
        }

        public Task<string> GetNormalizedUserNameAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.NormalizedUserName);

        public Task SetNormalizedUserNameAsync(IdentityUser user, string normalizedName, CancellationToken ct)
        {
            user.NormalizedUserName = normalizedName;
            return Task.CompletedTask;
        }

        public Task SetPasswordHashAsync(IdentityUser user, string passwordHash, CancellationToken ct)
        {
            user.PasswordHash = passwordHash;
            return Task.CompletedTask;
        }

        public Task<string> GetPasswordHashAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.PasswordHash);

        public Task<bool> HasPasswordAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.PasswordHash != null);

        public async Task AddToRoleAsync(IdentityUser user, string roleName, CancellationToken ct)
        {
            var role = await FindRoleAsync(roleName, ct) ?? throw new InvalidOperationException($"Role {roleName} does not exist.");
            user.AddRole(role.Id);
        }

        public async Task RemoveFromRoleAsync(IdentityUser user, string roleName, CancellationToken ct)
        {
            var role = await FindRoleAsync(roleName, ct);
            var userRole = user.Roles.FirstOrDefault(r => r.RoleId == role?.Id);
            if (userRole != null)
            {
                user.Roles.Remove(userRole);
            }
        }

        public async Task<IList<string>> GetRolesAsync(IdentityUser user, CancellationToken ct)
        {
            var roleIds = user.Roles.Select(r => r.RoleId).ToList();
            return await _db.Set<IdentityRole>().Where(r => roleIds.Contains(r.Id)).Select(r => r.Name).ToListAsync(ct);
        }

        public async Task<bool> IsInRoleAsync(IdentityUser user, string roleName, CancellationToken ct)
        {
            var role = await FindRoleAsync(roleName, ct);
            return role != null && user.Roles.Any(r => r.RoleId == role.Id);
        }

        public async Task<IList<IdentityUser>> GetUsersInRoleAsync(string roleName, CancellationToken ct)
        {
            var role = await FindRoleAsync(roleName, ct);
            return role == null ? new List<IdentityUser>() : await Users.Where(u => u.Roles.Any(r => r.RoleId == role.Id)).ToListAsync(ct);
        }

        public Task AddLoginAsync(IdentityUser user, UserLoginInfo login, CancellationToken ct)
        {
            user.Logins.Add(new IdentityUserLogin { UserId = user.Id, LoginProvider = login.LoginProvider, ProviderKey = login.ProviderKey, ProviderDisplayName = login.ProviderDisplayName });
            return Task.CompletedTask;
        }

        public Task RemoveLoginAsync(IdentityUser user, string loginProvider, string providerKey, CancellationToken ct)
        {
            foreach (var login in user.Logins.Where(l => l.LoginProvider == loginProvider && l.ProviderKey == providerKey).ToList())
            {
                user.Logins.Remove(login);
            }
            return Task.CompletedTask;
        }

        public Task<IList<UserLoginInfo>> GetLoginsAsync(IdentityUser user, CancellationToken ct)
            => Task.FromResult<IList<UserLoginInfo>>(user.Logins.Select(l => new UserLoginInfo(l.LoginProvider, l.ProviderKey, l.ProviderDisplayName)).ToList());

        public Task<IdentityUser> FindByLoginAsync(string loginProvider, string providerKey, CancellationToken ct)
            => Users.FirstOrDefaultAsync(u => u.Logins.Any(l => l.LoginProvider == loginProvider && l.ProviderKey == providerKey), ct);

        public Task<DateTimeOffset?> GetLockoutEndDateAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.LockoutEnd);

        public Task SetLockoutEndDateAsync(IdentityUser user, DateTimeOffset? lockoutEnd, CancellationToken ct)
        {
            user.LockoutEnd = lockoutEnd;
            return Task.CompletedTask;
        }

        public Task<int> IncrementAccessFailedCountAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(++user.AccessFailedCount);

        public Task ResetAccessFailedCountAsync(IdentityUser user, CancellationToken ct)
        {
            user.AccessFailedCount = 0;
            return Task.CompletedTask;
        }

        public Task<int> GetAccessFailedCountAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.AccessFailedCount);

        public Task<bool> GetLockoutEnabledAsync(IdentityUser user, CancellationToken ct) => Task.FromResult(user.LockoutEnabled);

        public Task SetLockoutEnabledAsync(IdentityUser user, bool enabled, CancellationToken ct)
        {
            user.LockoutEnabled = enabled;
            return Task.CompletedTask;
        }
    }

    public class IdentityRoleStore : EfCoreIdentityStore<IdentityRole>, IRoleStore<IdentityRole>
    {
        public IdentityRoleStore(DbContext db) : base(db)
        {
        }

        public Task<IdentityRole> FindByNameAsync(string normalizedRoleName, CancellationToken ct) => FindRoleAsync(normalizedRoleName, ct);

        public Task<string> GetRoleIdAsync(IdentityRole role, CancellationToken ct) => Task.FromResult(role.Id.ToString());

        public Task<string> GetRoleNameAsync(IdentityRole role, CancellationToken ct) => Task.FromResult(role.Name);

        public Task SetRoleNameAsync(IdentityRole role, string roleName, CancellationToken ct)
        {
            role.Name = roleName;
            return Task.CompletedTask;
        }

        public Task<string> GetNormalizedRoleNameAsync(IdentityRole role, CancellationToken ct) => Task.FromResult(role.NormalizedName);

        public Task SetNormalizedRoleNameAsync(IdentityRole role, string normalizedName, CancellationToken ct)
        {
            role.NormalizedName = normalizedName;
            return Task.CompletedTask;
        }
    }
}
