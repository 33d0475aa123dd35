/*
 * Builds or edits FileServers records from plain values through one shared Set step that copies
 * all nine fields. Neither method saves anything. CreateAsync returns a new record that the caller
 * must insert. UpdateAsync changes a loaded record and relies on the save that Program runs after
 * the service method returns.
 */
using QuaviNia.XTime.Site.Exceptions;
using Volo.Abp.Domain.Services;

namespace QuaviNia.XTime.Site.File.Manager;

public class FileServersManager : DomainService
{
    private readonly IFileServersRepository _fileServersRepository;

    public FileServersManager(IFileServersRepository fileServersRepository)
    {
        _fileServersRepository = fileServersRepository;
    }

    public Task<FileServers> CreateAsync(string title, string code, string ico, string linkAddress, string accessKey, string secretKey, string bucket, int sort, bool isDefault)
    {
        return Task.FromResult(Set(new FileServers(), title, code, ico, linkAddress, accessKey, secretKey, bucket, sort, isDefault));
    }

    public async Task<FileServers> UpdateAsync(Guid id, string title, string code, string ico, string linkAddress, string accessKey, string secretKey, string bucket, int sort, bool isDefault)
    {
        // Throws DataNotExistsErrorException naming id when no record matches, before any field is
        // changed.
        var model = await _fileServersRepository.FirstOrDefaultAsync(x => x.Id == id) ?? throw new DataNotExistsErrorException(nameof(id));
        return Set(model, title, code, ico, linkAddress, accessKey, secretKey, bucket, sort, isDefault);
    }

    /// <summary>
    /// Overwrites every field, so null arguments clear stored values rather than keeping them.
    /// </summary>
    private static FileServers Set(FileServers model, string title, string code, string ico, string linkAddress, string accessKey, string secretKey, string bucket, int sort, bool isDefault)
    {
        model.Title = title;
        model.Code = code;
        model.ICO = ico;
        model.LinkAddress = linkAddress;
        model.AccessKey = accessKey;
        model.SecretKey = secretKey;
        model.Bucket = bucket;
        model.Sort = sort;
        model.IsDefault = isDefault;
        return model;
    }
}
