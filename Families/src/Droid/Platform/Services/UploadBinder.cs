/*
 * Binder returned from the upload service's OnBind; it carries the service so a client in the same
 * process can call it directly.
 */
using Android.OS;

namespace Families.Droid.Platform.Services
{
    internal class UploadBinder : Binder
    {
        private readonly IDroidUploadIntentService _service;

        public UploadBinder(IDroidUploadIntentService service)
        {
            _service = service;
        }

        public IDroidUploadIntentService Service => _service;
    }
}
