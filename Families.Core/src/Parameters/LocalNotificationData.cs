/*
 * Opener data for a local notification: the constructor fixes OpeningType to LocalNotification and
 * keeps the container type and raw data read-only.
 */
using Families.Core.Models;

namespace Families.Core.Parameters
{
    public class LocalNotificationData : OpenerData
    {
        public LocalNotificationData(ContainerType containerType, string data)
        {
            OpeningType = OpeningType.LocalNotification;
            ContainerType = containerType;
            Data = data;
        }

        public string Data { get; }
        public ContainerType ContainerType { get; }
    }
}
