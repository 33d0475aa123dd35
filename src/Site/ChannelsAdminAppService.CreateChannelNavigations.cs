/*
 * Builds the navigation menus that a channel's module defines in its config.
 * CreateChannelNavigations reads the module's JSON config and resolves each listed application
 * client by code. It passes every top-level navigation to CreateNavs, which inserts that
 * navigation and then recurses into its children with the new record as their parent. Clients
 * marked IsHost are resolved and populated under the host tenant, and all others under the current
 * tenant.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaviNia.XTime.Enum;
using QuaviNia.XTime.Helper;
using QuaviNia.XTime.Module.Dtos;
using QuaviNia.XTime.Module.Module.Admin.Dtos;
using QuaviNia.XTime.Site.Application;
using QuaviNia.XTime.Site.Application.Manager;

namespace QuaviNia.XTime.Site.Site
{
    public partial class ChannelsAdminAppService
    {
        /// <summary>
        /// 创建栏目相关联的导航菜单
        /// </summary>
        /// <param name="module">栏目使用的模块</param>
        /// <param name="channel">栏目</param>
        private async Task CreateChannelNavigations(ModulesCanUseDto module, Channels channel)
        {
            // The module's Config string is the only source of the navigations created here.
            var moduleConfig = JsonHelper.Deserialize<ModuleConfig>(module.Config);

            var moduleNavs = moduleConfig.ClientNavigations;

            foreach (var client in moduleNavs)
            {
                if (client.IsHost)
                {
                    // Changing the tenant to null runs the lookup and the inserts below in host
                    // context. The scope is disposed when the using block exits, including through
                    // the continue.
                    using (CurrentTenant.Change(null))
                    {
                        // Both codes are lower-cased before comparing, so "Admin" in the config
                        // matches a client stored as "admin".
                        var applicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Code.ToLower() == client.ApplicationClientCode.ToLower());

                        // A code with no matching client is skipped without error, and that client
                        // gets none of these navigations.
                        if (applicationClient == null) continue;

                        foreach (var navigation in client.Navigations)
                        {
                            await CreateNavs(applicationClient, navigation, channel);
                        }
                    }

                    continue;
                }

                var tenantApplicationClient = await _applicationClientsRepository.FirstOrDefaultAsync(x => x.Code.ToLower() == client.ApplicationClientCode.ToLower());

                if (tenantApplicationClient == null) continue;

                foreach (var navigation in client.Navigations)
                {
                    await CreateNavs(tenantApplicationClient, navigation, channel);
                }
            }
        }

        /// <summary>
        /// 创建导航
        /// </summary>
        /// <param name="applicationClient"></param>
        /// <param name="navigation"></param>
        /// <param name="channel">栏目，导航挂在它的站点下</param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private async Task CreateNavs(ApplicationClients applicationClient, ModuleConfigNavigationsDto navigation, Channels channel, Guid? parentId = null)
        {
            // Each navigation gets a new GUID string and is bound to the client and to the
            // channel's site with TargetType.Site. It also carries parentId, which is null for
            // top-level entries.
            var newNav = await _navigationsManager.CreateAsync(navigation.Title, Guid.NewGuid().ToString(), navigation.ICO,
                navigation.Url, navigation.Parameter, navigation.Permission,
                navigation.PageFilePath, applicationClient.Id, channel.SiteId,
                parentId, TargetType.Site, navigation.PageType,
                navigation.IsShow, navigation.IsRecommend, navigation.CacheAble,
                navigation.Highlight, navigation.Redirect, navigation.Meta, navigation.MetaUrl,
                navigation.Sort);

            // The parent must be stored before its children so that newNav.Id can be passed down.
            // For A with children B and C, A is inserted with no parent, then B and C are inserted
            // with A's Id.
            newNav = await _navigationRepository.InsertAsync(newNav);

            // A null or empty child list ends the recursion for this branch.
            if (navigation.ChildNavigations != null) // 子菜单
            {
                if (navigation.ChildNavigations.Any())
                {
                    foreach (var child in navigation.ChildNavigations)
                    {
                        await CreateNavs(applicationClient, child, channel, newNav.Id);
                    }
                }
            }

        }
    }
}
