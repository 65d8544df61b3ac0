/*
 * Opener data carrying a raw deep-link string; the caller has to set OpeningType.
 */
using PushNotification.Plugin.Abstractions;

namespace Families.Core.Parameters
{
    public class DeepLinkData : OpenerData
    {
        public string Data { get; set; }
    }
}
