/*
 * Persists objects as JSON strings in the private SharedPreferences file families-private, one
 * entry per key. Every method does its work synchronously and returns an already completed Task.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Families.Core.Services.Storage;
using Newtonsoft.Json;

namespace Families.Droid.Platform.Services
{
    public class DroidStorageService : IStorageService
    {
        private const string PrivatePreferencesName = "families-private";

        public Task<T> LoadObjectFromStoreAsync<T>(string key)
        {
            var serializedObject = Application.Context.GetSharedPreferences(PrivatePreferencesName, FileCreationMode.Private).GetString(key, string.Empty);
            // A missing key reads as an empty string, so both a missing key and an empty stored
            // string yield default(T).
            if (string.IsNullOrEmpty(serializedObject)) return Task.FromResult(default(T));

            return Task.FromResult(JsonConvert.DeserializeObject<T>(serializedObject));
        }

        public Task RemoveObjectFromStoreAsync(string keyToRemove)
        {
            var editor = Application.Context.GetSharedPreferences(PrivatePreferencesName, FileCreationMode.Private).Edit();
            editor.Remove(keyToRemove);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so a later load in this process sees the change.
            editor.Apply();
            return Task.FromResult((object) null);
        }

        public Task StoreObjectIntoStoreAsync<T>(string keyName, T objectToStore)
        {
            var serializedObject = JsonConvert.SerializeObject(objectToStore);

            var editor = Application.Context.GetSharedPreferences(PrivatePreferencesName, FileCreationMode.Private).Edit();
            editor.PutString(keyName, serializedObject);
            editor.Apply();

            return Task.FromResult((object) null);
        }
    }
}
