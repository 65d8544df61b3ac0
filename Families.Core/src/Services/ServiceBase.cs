/*
 * Root of the service classes. It holds the logger and gives subclasses get and set helpers for
 * values kept in IStorageService, which is resolved from the MvvmCross container on each call.
 */
using System;
using System.Threading.Tasks;
using Families.Core.Services.Storage;
using MvvmCross.Platform;
using MvvmCross.Platform.Logging;

namespace Families.Core.Services
{
    public class ServiceBase
    {
        protected IMvxLog Logger { get; private set; }

        public ServiceBase(IMvxLog logger = null)
        {
            // A null logger falls back to the IMvxLog registered in the container.
            Logger = logger ?? Mvx.Resolve<IMvxLog>();
        }

        public virtual async Task<T> GetSharePreferenceByTokenAsync<T>(string key)
        {
            try
            {
                return await Mvx.Resolve<IStorageService>().LoadObjectFromStoreAsync<T>(key);
            }
            catch (Exception)
            {
                // Any exception while loading yields default(T), such as null or zero, instead of
                // being thrown. Saving below does not catch.
                return default(T);
            }
        }

        public virtual async Task SetSharePreferenceByTokenAsync(string token, object objectToSave)
        {
            await Mvx.Resolve<IStorageService>().StoreObjectIntoStoreAsync(token, objectToSave);
        }
    }
}
