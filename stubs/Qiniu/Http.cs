// Stand-in for the Qiniu SDK (Qiniu.Http): the result of a storage call.
namespace Qiniu.Http
{
    public class HttpResult
    {
        public int Code { get; set; }
    }
}
