/*
 * Links the device to a Notification Hub for push delivery and shows incoming Firebase messages as
 * Android notifications. Init must run first, creating the hub and the notification channel; until
 * then NotificationHub is null and register or unregister attempts fail inside their catch blocks.
 * The device token flows from FirebaseRegistrationService.OnTokenRefresh into the static
 * DeviceTokenTaskSource and Settings.Current.DeviceToken, where GetDeviceToken picks it up.
 * FirebaseNotificationService turns each data message carrying a title and body into a
 * notification that reopens MainActivity with the message fields as extras.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Media;
using Android.OS;
using Android.Util;
using Firebase.Iid;
using Firebase.Messaging;
using LanreLio.QuaraFen.DependencyInterfaces;
using LanreLio.QuaraFen.Common;
using WindowsAzure.Messaging;
using Android.Preferences;

namespace LanreLio.QuaraFen.Droid.Helper
{
    public class PushHelper : PushHelperBase
    {
        /// <summary>
        /// The source completes only once, with the first refreshed token; later refreshes cannot
        /// change it, which is why GetDeviceToken reads the saved setting once the task has
        /// completed.
        /// </summary>
        public static TaskCompletionSource<string> DeviceTokenTaskSource { get; private set; } = new TaskCompletionSource<string>();

        static PushHelper current;
        /// <summary>
        /// The constructor stores itself in current, so the first read creates the instance and
        /// later reads return that same one.
        /// </summary>
        public static PushHelper Current => current ?? new PushHelper();

        public static NotificationHub NotificationHub { get; private set; }

        public PushHelper()
        {
            current = this;
        }

        public static void Init(Context context)
        {
            NotificationHub = new NotificationHub(
                "QuaraFen-PROD",
                "Endpoint=sb://notifications-hub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY",
                context);
            CreateNotificationChannel(context);
        }

        /// <summary>
        /// Runs on the thread pool and first waits for a device token, which can wait until a token
        /// refresh arrives. Registration passes the user id as the tag and happens only when that
        /// id is non-empty and not "0" and the token is non-empty; hub errors are ignored. Being
        /// async void, it gives the caller no task to observe completion.
        /// </summary>
        public override async void RegisterPush()
        {
            await Task.Run(async () =>
            {
                var token = await GetDeviceToken();
                var id = await GetUserId(Settings.Current.Username, Settings.Current.Password);
                if (!string.IsNullOrEmpty(id) && id != "0" && !string.IsNullOrEmpty(token))
                {
                    try
                    {
                        NotificationHub.Register(token, id);
                    }
                    catch { }
                }
            });
        }

        public override async void UnregisterPush()
        {
            await Task.Run(async () =>
            {
                // Unregistration waits for the token the same way before removing every
                // registration of it from the hub.
                var token = await GetDeviceToken();
                try
                {
                    NotificationHub.UnregisterAll(token);
                }
                catch { }
            });
        }

        public async Task<string> GetDeviceToken()
        {
            if (DeviceTokenTaskSource.Task.Status == TaskStatus.RanToCompletion)
                return Settings.Current.DeviceToken;

            else return await DeviceTokenTaskSource.Task;
        }

        public static void CreateNotificationChannel(Context context)
        {
            // Channels exist only from API 26; the channel's sound and vibration are fixed here,
            // so on those versions SendNotification does not apply the PushSoundEnabled
            // preference.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var soundUri = FirebaseNotificationService.GetPushSoundUri();

                NotificationManager notificationManager = NotificationManager.FromContext(context);
                NotificationChannel channel = new NotificationChannel(FirebaseNotificationService.ChannelId, FirebaseNotificationService.ChannelName, NotificationImportance.High);
                channel.EnableVibration(true);

                var audioAttributes = new AudioAttributes.Builder()
                    .SetContentType(AudioContentType.Sonification)
                    .SetUsage(AudioUsageKind.Notification)
                    .Build();
                channel.SetSound(soundUri, audioAttributes);

                notificationManager.CreateNotificationChannel(channel);
            }
        }
    }


    /// <summary>
    /// Receives Firebase messaging events through the intent filter; ChannelId and ChannelName are
    /// shared with CreateNotificationChannel.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseNotificationService : FirebaseMessagingService
    {
        const string TAG = "Lanrelio.FirebaseNotificationService";

        public const string ChannelId = "quarafen_notification_channel_1";
        public const string ChannelName = "Quarafen Notifications";

        public override void OnMessageReceived(RemoteMessage message)
        {
            Log.WriteLine(LogPriority.Info, TAG, "From: " + message.From);

            string body = null;
            string url = null;
            string title = null;
            string datastring = null;

            // Data may be null or lack a key, in which case the field stays null.
            message.Data?.TryGetValue("body", out body);
            message.Data?.TryGetValue("preview-url", out url);
            message.Data?.TryGetValue("title", out title);
            message.Data?.TryGetValue("datastring", out datastring);

            // Messages need both a title and a body; url and datastring are optional.
            if (string.IsNullOrWhiteSpace(body) || string.IsNullOrWhiteSpace(title))
                return;

            Log.WriteLine(LogPriority.Info, TAG, "Notification message body: " + body);
            SendNotification(title, body, url, datastring);
        }

        public static Android.Net.Uri GetPushSoundUri()
        {
            return Android.Net.Uri.Parse("android.resource://" + Application.Context.ApplicationContext.PackageName + "/" + Resource.Raw.pushsound);
        }

        void SendNotification(string title, string text, string url, string datastring)
        {
            // Both switches default to true when never written.
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(this);
            Boolean pushEnabled = preferences.GetBoolean("PushEnabled", true);
            Boolean pushSoundEnabled = preferences.GetBoolean("PushSoundEnabled", true);
            Android.Net.Uri soundUri = GetPushSoundUri();

            // Nothing is shown when push is switched off, although the message was still received
            // and logged.
            if (!pushEnabled)
                return;

            var intent = new Intent(this, typeof(MainActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            Bundle bundle = new Bundle();
            bundle.PutString("body", text);
            bundle.PutString("preview-url", url);
            bundle.PutString("datastring", datastring);
            intent.PutExtras(bundle);

            // Request code 0 with UpdateCurrent makes every notification share one PendingIntent,
            // whose extras are replaced by the newest message.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);

            var notificationManager = NotificationManager.FromContext(this);

            Notification.Builder notificationBuilder = null;

            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                notificationBuilder = new Notification.Builder(this, ChannelId)
                    .SetAutoCancel(true)
                    .SetVisibility(NotificationVisibility.Public)
                    .SetSmallIcon(Resource.Mipmap.ic_notification)
                    .SetContentTitle(title)
                    .SetContentText(text)
                    .SetContentIntent(pendingIntent);
            }
            else
            {
                notificationBuilder = new Notification.Builder(this)
                    .SetAutoCancel(true)
                    .SetVisibility(NotificationVisibility.Public)
                    .SetSmallIcon(Resource.Mipmap.ic_notification)
                    .SetContentTitle(title)
                    .SetContentText(text)
                    .SetContentIntent(pendingIntent)
                    .SetDefaults(NotificationDefaults.Vibrate);

                if (pushSoundEnabled)
                    notificationBuilder.SetSound(soundUri);
            }

            // The fixed id 1 makes each new notification replace the previous one rather than
            // stack.
            notificationManager.Notify(1, notificationBuilder.Build());
        }
    }

    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseRegistrationService : FirebaseInstanceIdService
    {
        const string TAG = "FirebaseRegistrationService";

        public override void OnTokenRefresh()
        {
            var refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);

            // Stores the token both in the task source that unblocks waiting callers and in the
            // settings, where a failed write is ignored.
            PushHelper.DeviceTokenTaskSource.TrySetResult(refreshedToken);
            try { Settings.Current.DeviceToken = refreshedToken; } catch { }
        }
    }
}
