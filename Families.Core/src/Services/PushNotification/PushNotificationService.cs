/*
 * Connects the cross-platform push notification plugin to the API. Register and UnRegister only
 * call the plugin. When the plugin reports a token through OnRegistered, this class, acting as the
 * plugin's listener, posts the token and its protocol to api/members/register. The other listener
 * callbacks only log, and ShouldShowNotification lets every incoming notification be shown.
 */
using MvvmCross.Platform.Logging;
using PushNotification.Plugin;
using PushNotification.Plugin.Abstractions;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Families.Core.Exceptions;
using Families.Core.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Families.Core.Services.PushNotification
{
	public class PushNotificationService : OauthServiceBase, IPushNotificationService, IPushNotificationListener
	{
		public virtual void Register()
		{
			Logger.Debug(() => "Push Notification - Register");
			CrossPushNotification.Current.Register();
		}

		public virtual void UnRegister()
		{
            CrossPushNotification.Current.Unregister();
		}

		/// <summary>
		/// The method is async void because the listener callback returns nothing. RegisterDevice
		/// catches its own exceptions, so none escape from here. Only Android tokens are sent, as
		/// GCM; any other device type does nothing.
		/// </summary>
		public async void OnRegistered(string token, DeviceType deviceType)
		{
			switch (deviceType)
			{
				case DeviceType.Android:
					await RegisterDevice(token, PushNotificationProtocol.Gcm);
					break;
			}
		}

		void IPushNotificationListener.OnMessage(JObject parameters, DeviceType deviceType)
		{
			Logger.Debug(() => "Push Notification - Message arrived");
		}

		void IPushNotificationListener.OnUnregistered(DeviceType deviceType)
		{
			Logger.Warn(() => "Push Notification - Device Unregistered");
		}

		void IPushNotificationListener.OnError(string message, DeviceType deviceType)
		{
			Logger.Error(() => $"Push Notification - Message on error - {message}");
		}

		bool IPushNotificationListener.ShouldShowNotification()
		{
            return true;
		}

		protected async Task RegisterDevice(string token, PushNotificationProtocol pushNotificationProtocol)
		{
			try
			{
				var authenticatedClient = await GetAuthenticatedClient();

				var uri = new Uri($"{ApiBase}api/members/register");

				var bodyContent = new
				{
					pushNotificationToken = token,
					pushNotificationProtocol = pushNotificationProtocol.ToString().ToLower()
				};

				var response = await authenticatedClient.PostAsync(uri,
					new StringContent(JsonConvert.SerializeObject(bodyContent), Encoding.UTF8, "application/json"));

				await EnsureResponseMessageStatusCode(response);

				Logger.Debug(() => "Push Notification - Registered against api");
			}
			catch (Exception e)
			{
				Logger.Debug(() => $"Push Notification - Error during register {e.Message}");
			}
		}
	}
}
