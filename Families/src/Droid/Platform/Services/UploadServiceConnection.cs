/*
 * Service connection that keeps the upload service taken from its UploadBinder and lets callers
 * wait for it.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Object = Java.Lang.Object;

namespace Families.Droid.Platform.Services
{
    internal class UploadServiceConnection : Object, IServiceConnection
    {
        public IDroidUploadIntentService Service { get; private set; }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            Service = ((UploadBinder)service).Service;
        }

        public void OnServiceDisconnected(ComponentName name) { }

        public async Task<IDroidUploadIntentService> GetServiceAsync()
        {
            var retry = 0;
            // Returns at once if already connected; otherwise it polls up to 15 times, 2500 ms
            // apart, giving up after about 37.5 seconds.
            while(Service == null && retry < 15)
            {
                await Task.Delay(2500);
                retry++;
            }

            if (Service == null)
            {
                throw new Exception("Cannot get access to the service");
            }

            return Service;
        }
    }
}
