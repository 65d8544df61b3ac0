namespace Families.Core.Services.PushNotification
{
    /// <summary>
    /// Interface push notification service.
    /// </summary>
    public interface IPushNotificationService
    {
        /// <summary>
        /// Register this instance.
        /// </summary>
        void Register();

        /// <summary>
        /// Uns the register.
        /// </summary>
        void UnRegister();
    }
}
