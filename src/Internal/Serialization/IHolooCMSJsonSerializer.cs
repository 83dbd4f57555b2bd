using Store.BB.HolooCMS.Internal.Soap;
using Store.BB.HolooCMS.Models;

namespace Store.BB.HolooCMS.Internal.Serialization;

/// <summary>
/// One shared set of JSON rules for every request built and every reply read.
/// </summary>
internal interface IHolooCMSJsonSerializer
{
    string Serialize<T>(T value);

    T Deserialize<T>(SoapOperation operation, string rawResponse)
        where T : HolooCMSResponse;

    ArticleResponse DeserializeArticles(SoapOperation operation, string rawResponse);
}
