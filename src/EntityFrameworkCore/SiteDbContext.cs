/*
 * Maps the site, application, payment, advert, file-server and user-account entities onto one EF
 * Core context, together with ABP's identity users, roles and permission grants. OnModelCreating
 * lets the base class and ConfigureIdentity build the model first. It then makes every non-key
 * string column nullable. That pass must stay after those calls so it also reaches the properties
 * they add.
 */
using Microsoft.EntityFrameworkCore;
using QuaviNia.XTime.Site.Advert;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Common;
using QuaviNia.XTime.Site.File;
using QuaviNia.XTime.Site.Payment;
using QuaviNia.XTime.Site.Site;
using QuaviNia.XTime.Site.User;
using Volo.Abp.Identity;
using Volo.Abp.Identity.EntityFrameworkCore;
using Volo.Abp.PermissionManagement;

namespace QuaviNia.XTime.Site.EntityFrameworkCore;

/// <summary>
/// 站点数据库上下文
/// </summary>
public class SiteDbContext : DbContext
{
    public DbSet<Sites> Sites { get; set; }
    public DbSet<Channels> Channels { get; set; }
    public DbSet<Brands> Brands { get; set; }
    public DbSet<BrandCategories> BrandCategories { get; set; }
    public DbSet<Categories> Categories { get; set; }

    public DbSet<Applications> Applications { get; set; }
    public DbSet<ApplicationClients> ApplicationClients { get; set; }
    public DbSet<ApplicationClientVersions> ApplicationClientVersions { get; set; }
    public DbSet<ApplicationClientAgreements> ApplicationClientAgreements { get; set; }
    public DbSet<Navigations> Navigations { get; set; }
    public DbSet<Payments> Payments { get; set; }

    public DbSet<ChannelTags> ChannelTags { get; set; }
    public DbSet<Tags> Tags { get; set; }
    public DbSet<LogisticsCompanies> LogisticsCompanies { get; set; }
    public DbSet<MysteryCodes> MysteryCodes { get; set; }
    public DbSet<PaymentChannels> PaymentChannels { get; set; }
    public DbSet<Regions> Regions { get; set; }
    public DbSet<ThirdPartyAppConfigs> ThirdPartyAppConfigs { get; set; }

    public DbSet<AdvertSpaces> AdvertSpaces { get; set; }
    public DbSet<Adverts> Adverts { get; set; }
    public DbSet<FileServers> FileServers { get; set; }
    public DbSet<RefundOrders> RefundOrders { get; set; }

    public DbSet<UserCapitalAccounts> UserCapitalAccounts { get; set; }
    public DbSet<UserCapitalLogs> UserCapitalLogs { get; set; }
    public DbSet<UserPointsAccounts> UserPointsAccounts { get; set; }
    public DbSet<UserPointsLogs> UserPointsLogs { get; set; }
    public DbSet<UserLoginProviders> UserLoginProviders { get; set; }
    public DbSet<UserRelationships> UserRelationships { get; set; }

    /// <summary>
    /// The identity tables share this context, so Program's permission check and admin seeding read
    /// and write them through the same DbContext.
    /// </summary>
    public DbSet<IdentityUser> Users { get; set; }
    public DbSet<IdentityRole> Roles { get; set; }
    public DbSet<PermissionGrant> PermissionGrants { get; set; }

    /// <summary>
    /// The options come from registration, where Program configures SQLite with the Default
    /// connection string.
    /// </summary>
    public SiteDbContext(DbContextOptions<SiteDbContext> options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        // Runs before the loop below so that the string columns of the identity tables are
        // loosened as well.
        modelBuilder.ConfigureIdentity();

        // Strings are optional columns, as in the entities' database.
        foreach (var property in modelBuilder.Model.GetEntityTypes().SelectMany(e => e.GetProperties()).Where(p => p.ClrType == typeof(string) && !p.IsKey()))
        {
            // Key properties are excluded because EF Core does not allow a nullable key. A plain
            // string such as Code becomes nullable, while a string that is part of a key stays
            // required.
            property.IsNullable = true;
        }
    }
}
