/*
 * Keeps a per-channel usage count for each tag. InsertAsync raises the count of tags that already
 * have a row for the channel and creates rows starting at one for the rest. DeleteAsync lowers
 * counts and never goes below zero. UpdateAsync runs DeleteAsync on the old tag set and then
 * InsertAsync on the new one. Each call first drops duplicate tag Ids, so one call moves a tag's
 * count by at most one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Modularity;
using QuaviNia.XTime.Site.Common.Admin.Dtos;
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.Application.Services;
using Volo.Abp.Application.Dtos;
using QuaviNia.XTime.Site.Common.Manager;

namespace QuaviNia.XTime.Site.Common;

public class ChannelTagsAdminAppService : SiteAppService, IChannelTagsAdminAppService
{
    private readonly IChannelTagsRepository _channelTagsRepository;
    private readonly ChannelTagsManager _channelTagsManager;

    public ChannelTagsAdminAppService(IChannelTagsRepository channelTagsRepository, ChannelTagsManager channelTagsManager)
    {
        _channelTagsRepository = channelTagsRepository;
        _channelTagsManager = channelTagsManager;
    }

  

    /// <summary>
    /// 新增
    /// </summary>
    /// <param name="input">输入</param>
    /// <returns></returns>
    public async Task InsertAsync(ChannelTagsCreateDto input)
        {
            // Changed rows and new rows are kept in separate lists so that each kind is written in
            // one batch after the loop.
            List<ChannelTags> existList = new List<ChannelTags>();
            List<ChannelTags> notExistList = new List<ChannelTags>();
            // Duplicates are dropped by Id before any lookup, so tags with Ids A, A, B cost two
            // lookups and raise A's count only once.
            var tags=input.Tags.DistinctBy(x=>x.Id).ToList();
            foreach (var tag in tags)
            {
                var exist=await _channelTagsRepository.FirstOrDefaultAsync(x => x.TagId == tag.Id && x.ChannelId == input.ChannelId)
                    .ConfigureAwait(false);
                if (exist != null)
                {
                    exist.ContentQuantity += 1;
                    existList.Add(exist);
                }
                else
                {
                    // A new row starts with a count of 1 for the current tenant, because this call
                    // is its first use on the channel.
                    exist = await _channelTagsManager.CreateAsync(CurrentTenant.Id,input.ChannelId, tag.Id, tag.Name, 1, 0, false)
                        .ConfigureAwait(false);
                    notExistList.Add(exist);
                }
            }
            
            if (existList.Any())
            {
                // The second argument saves the changes right away.
                await _channelTagsRepository.UpdateManyAsync(existList, true).ConfigureAwait(false);
            }
          
            if (notExistList.Any())
            {

                await _channelTagsRepository.InsertManyAsync(notExistList, true).ConfigureAwait(false);
            }
        }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="input">输入</param>
    /// <returns></returns>
    public async Task DeleteAsync(ChannelTagsCreateDto input)
    {
        List<ChannelTags> existList = new List<ChannelTags>();
        foreach (var tag in input.Tags.DistinctBy(x => x.Id))
        {
            var exist = await _channelTagsRepository.FirstOrDefaultAsync(x => x.TagId == tag.Id && x.ChannelId == input.ChannelId)
                .ConfigureAwait(false);
            if (exist != null)
            {
                // The count stops at zero, so 3 becomes 2 but 0 stays 0.
                exist.ContentQuantity = exist.ContentQuantity > 0 ? exist.ContentQuantity - 1 : 0;
                existList.Add(exist);
            }
        }

        if (existList.Any())
        {
            await _channelTagsRepository.UpdateManyAsync(existList).ConfigureAwait(false);
        }
    }

    public async Task UpdateAsync(ChannelTagsCreateDto oldTag, ChannelTagsCreateDto newTag)
    {
        // Delete runs first, so a tag in both the old and new sets goes down and then back up by
        // one.
        await DeleteAsync(oldTag).ConfigureAwait(false);
        await InsertAsync(newTag).ConfigureAwait(false);
    }
    
}
