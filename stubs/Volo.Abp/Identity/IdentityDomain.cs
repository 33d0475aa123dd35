// Stand-in for Volo.Abp.Identity (domain): user and role managers, the role repository, the EF model and the module.
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Volo.Abp.Identity
{
    public class IdentityUserManager : UserManager<IdentityUser>
    {
        public IdentityUserManager(IUserStore<IdentityUser> store, IOptions<IdentityOptions> optionsAccessor, IPasswordHasher<IdentityUser> passwordHasher,
            IEnumerable<IUserValidator<IdentityUser>> userValidators, IEnumerable<IPasswordValidator<IdentityUser>> passwordValidators,
            ILookupNormalizer keyNormalizer, IdentityErrorDescriber errors, IServiceProvider services, ILogger<UserManager<IdentityUser>> logger)
            : base(store, optionsAccessor, passwordHasher, userValidators, passwordValidators, keyNormalizer, errors, services, logger)
        {
        }

        public virtual async Task<IdentityUser> GetByIdAsync(Guid id)
            => await FindByIdAsync(id.ToString()) ?? throw new EntityNotFoundException(typeof(IdentityUser), id);
    }

    public class IdentityRoleManager : RoleManager<IdentityRole>
    {
        public IdentityRoleManager(IRoleStore<IdentityRole> store, IEnumerable<IRoleValidator<IdentityRole>> roleValidators,
            ILookupNormalizer keyNormalizer, IdentityErrorDescriber errors, ILogger<RoleManager<IdentityRole>> logger)
            : base(store, roleValidators, keyNormalizer, errors, logger)
        {
        }

        public virtual async Task<IdentityRole> GetByIdAsync(Guid id)
            => await FindByIdAsync(id.ToString()) ?? throw new EntityNotFoundException(typeof(IdentityRole), id);
    }

    public interface IIdentityRoleRepository : IRepository<IdentityRole, Guid>
    {
    }

    public class IdentityRoleRepository : EfCoreRepository<DbContext, IdentityRole, Guid>, IIdentityRoleRepository
    {
        public IdentityRoleRepository(IServiceProvider serviceProvider) : base(serviceProvider) { }
    }

    public class AbpIdentityDomainModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddIdentityCore<IdentityUser>(options =>
                {
                    // These rules accept any one-character password, unlike ABP's defaults from
                    // ASP.NET Core Identity: at least six characters, with a digit, a lowercase
                    // letter, an uppercase letter and a non-alphanumeric character.
                    options.Password.RequireDigit = false;
                    options.Password.RequireLowercase = false;
                    options.Password.RequireUppercase = false;
                    options.Password.RequireNonAlphanumeric = false;
                    options.Password.RequiredLength = 1;
                })
                .AddRoles<IdentityRole>()
                .AddSignInManager()
                .AddUserStore<IdentityUserStore>()
                .AddRoleStore<IdentityRoleStore>()
                .AddUserManager<IdentityUserManager>()
                .AddRoleManager<IdentityRoleManager>();
        }
    }
}

namespace Volo.Abp.Identity.EntityFrameworkCore
{
    public static class IdentityDbContextModelBuilderExtensions
    {
        /// <summary>Maps users (extra properties as JSON; roles and logins always loaded with the user) and roles.</summary>
        public static void ConfigureIdentity(this ModelBuilder builder)
        {
            // Tables keep the names EF chooses by default, whereas ABP gives identity tables the
            // "Abp" prefix and also maps claims, tokens and organization units.
            builder.Entity<IdentityUser>(b =>
            {
                b.Property(u => u.ExtraProperties).HasConversion(
                    d => JsonConvert.SerializeObject(d),
                    s => JsonConvert.DeserializeObject<ExtraPropertyDictionary>(s),
                    new ValueComparer<ExtraPropertyDictionary>((x, y) => JsonConvert.SerializeObject(x) == JsonConvert.SerializeObject(y),
                        d => JsonConvert.SerializeObject(d).GetHashCode(), d => JsonConvert.DeserializeObject<ExtraPropertyDictionary>(JsonConvert.SerializeObject(d))));
                b.HasMany(u => u.Roles).WithOne().HasForeignKey(x => x.UserId);
                b.HasMany(u => u.Logins).WithOne().HasForeignKey(x => x.UserId);
                b.Navigation(u => u.Roles).AutoInclude();
                b.Navigation(u => u.Logins).AutoInclude();
            });
            builder.Entity<IdentityUserRole>().HasKey(x => new { x.UserId, x.RoleId });
            builder.Entity<IdentityUserLogin>().HasKey(x => new { x.UserId, x.LoginProvider });
            builder.Entity<IdentityRole>();
        }
    }
}
