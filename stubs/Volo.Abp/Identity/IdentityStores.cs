// Stand-in for Volo.Abp.Identity (stores): ASP.NET Core Identity user and role stores over EF Core (the host's DbContext).
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;

namespace Volo.Abp.Identity
{
    public class IdentityUserStore : IUserPasswordStore<IdentityUser>, IUserRoleStore<IdentityUser>, IUserLoginStore<IdentityUser>
    {
        private readonly DbContext _db;

        public IdentityUserStore(DbContext db)
        {
            _db = db;
        }

        private IQueryable<IdentityUser> Users => _db.Set<IdentityUser>();

        private async Task<IdentityResult> SaveAsync(CancellationToken ct)
        {
            await _db.SaveChangesAsync(ct);
            return IdentityResult.Success;
        }

        private Task<IdentityRole> FindRoleAsync(string normalizedRoleName, CancellationToken ct)
            => _db.Set<IdentityRole>().FirstOrDefaultAsync(r => r.NormalizedName == normalizedRoleName, ct);

        public Task<IdentityResult> CreateAsync(IdentityUser user, CancellationToken ct)
        {
            user.CreationTime = DateTime.Now;
            _db.Add(user);
            return SaveAsync(ct);
        }

        public Task<IdentityResult> UpdateAsync(IdentityUser user, CancellationToken ct)
        {
            if (_db.Entry(user).State == EntityState.Detached)
            {
                _db.Update(user);
            }
            return SaveAsync(ct);
        }

        public Task<IdentityResult> DeleteAsync(IdentityUser user, CancellationToken ct)
        {
            _db.Remove(user);
            return SaveAsync(ct);
        }

        public Task<IdentityUser> FindByIdAsync(string userId, CancellationToken ct)
            => Guid.TryParse(userId, out var id) ? Users.FirstOrDefaultAsync(u => u.Id == id, ct) : Task.FromResult<IdentityUser>(null);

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

        public void Dispose() { }
    }

    public class IdentityRoleStore : IRoleStore<IdentityRole>
    {
        private readonly DbContext _db;

        public IdentityRoleStore(DbContext db)
        {
            _db = db;
        }

        private async Task<IdentityResult> SaveAsync(CancellationToken ct)
        {
            await _db.SaveChangesAsync(ct);
            return IdentityResult.Success;
        }

        public Task<IdentityResult> CreateAsync(IdentityRole role, CancellationToken ct)
        {
            _db.Add(role);
            return SaveAsync(ct);
        }

        public Task<IdentityResult> UpdateAsync(IdentityRole role, CancellationToken ct)
        {
            if (_db.Entry(role).State == EntityState.Detached)
            {
                _db.Update(role);
            }
            return SaveAsync(ct);
        }

        public Task<IdentityResult> DeleteAsync(IdentityRole role, CancellationToken ct)
        {
            _db.Remove(role);
            return SaveAsync(ct);
        }

        public Task<IdentityRole> FindByIdAsync(string roleId, CancellationToken ct)
            => Guid.TryParse(roleId, out var id) ? _db.Set<IdentityRole>().FirstOrDefaultAsync(r => r.Id == id, ct) : Task.FromResult<IdentityRole>(null);

        public Task<IdentityRole> FindByNameAsync(string normalizedRoleName, CancellationToken ct)
            => _db.Set<IdentityRole>().FirstOrDefaultAsync(r => r.NormalizedName == normalizedRoleName, ct);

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

        public void Dispose() { }
    }
}
