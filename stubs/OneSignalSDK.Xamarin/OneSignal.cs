// Stand-in for the OneSignal push service's Xamarin SDK. There is no push service here: a
// notification the user taps is handed in by the host (its `notify` command) through Open.
using System.Collections.Generic;
using System.Threading.Tasks;
using OneSignalSDK.Xamarin.Core;

namespace OneSignalSDK.Xamarin
{
    public static class OneSignal
    {
        public static OneSignalClient Default { get; } = new OneSignalClient();
    }

    public delegate void NotificationOpenedDelegate(NotificationOpenedResult result);

    public class OneSignalClient
    {
        public string AppId { get; private set; }
        public string ExternalUserId { get; private set; }

        public event NotificationOpenedDelegate NotificationOpened;

        public void Initialize(string appId) { AppId = appId; }

        /// <summary>The stand-in phone allows notifications.</summary>
        public Task<bool> PromptForPushNotificationsWithUserResponse() => Task.FromResult(true);

        public Task<bool> SetExternalUserId(string externalId)
        {
            ExternalUserId = externalId;
            return Task.FromResult(true);
        }

        public Task<bool> RemoveExternalUserId()
        {
            ExternalUserId = null;
            return Task.FromResult(true);
        }

        /// <summary>The user taps a notification that carries this data.</summary>
        public void Open(Dictionary<string, object> additionalData)
        {
            NotificationOpened?.Invoke(new NotificationOpenedResult { notification = new Notification { additionalData = additionalData } });
        }
    }
}

namespace OneSignalSDK.Xamarin.Core
{
    public class Notification
    {
        public Dictionary<string, object> additionalData;
    }

    public class NotificationOpenedResult
    {
        public Notification notification;
    }
}

namespace OneSignalSDK.Xamarin.Core.OneSignalSDKInternal
{
    internal static class NamespacePlaceholder { }
}
