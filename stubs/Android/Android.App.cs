// Stand-in of Android.App: the application context, activities, services and the notification manager.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public class Application : Context
	{
		public static Context Context { get; } = new Application();
	}

	public class Activity : Context
	{
		protected internal virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public bool IsFinishing { get; private set; }

		/// <summary>
		/// Only flags and prints; Android's call also finishes the activity and removes its task.
		/// </summary>
		public void FinishAndRemoveTask()
		{
			IsFinishing = true;
			Console.WriteLine("finish: " + GetType().Name);
		}
	}

	public class Service : Context
	{
	}

	/// <summary>
	/// How the launcher starts an activity: on the main thread.
	/// </summary>
	public class Instrumentation
	{
		public void CallActivityOnCreate(Activity activity, Bundle icicle) => Looper.Send(() => activity.OnCreate(icicle));
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
		}
	}

	public enum NotificationImportance
	{
		High = 4
	}

	public enum NotificationVisibility
	{
		Public = 1
	}

	public enum NotificationDefaults
	{
		Vibrate = 2
	}

	public enum PendingIntentFlags
	{
		UpdateCurrent = 134217728
	}

	/// <summary>
	/// Keeps and prints the channels and the notifications shown, by id.
	/// </summary>
	public class NotificationManager
	{
		static readonly NotificationManager Instance = new NotificationManager();

		public static NotificationManager FromContext(Context context) => Instance;

		public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();

		public Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();

		public void CreateNotificationChannel(NotificationChannel channel)
		{
			Channels[channel.Id] = channel;
			Console.WriteLine("notification channel: " + channel.Id);
		}

		public void Notify(int id, Notification notification)
		{
			Notifications[id] = notification;
			Console.WriteLine($"notification {id}: {notification.Title}: {notification.Text}");
		}
	}

	public class NotificationChannel
	{
		/// <summary>
		/// Name and importance are dropped, and the vibration and sound setters below do nothing,
		/// unlike Android's channel.
		/// </summary>
		public NotificationChannel(string id, string name, NotificationImportance importance)
		{
			Id = id;
		}

		public string Id { get; }

		public void EnableVibration(bool vibration)
		{
		}

		public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes)
		{
		}
	}

	public class Notification
	{
		public string ChannelId { get; private set; }

		public string Title { get; private set; }

		public string Text { get; private set; }

		public Android.Net.Uri Sound { get; private set; }

		public class Builder
		{
			readonly Notification _notification = new Notification();

			public Builder(Context context, string channelId = null)
			{
				_notification.ChannelId = channelId;
			}

			/// <summary>
			/// Auto-cancel, visibility, icon, content intent and defaults are ignored here;
			/// Android's builder applies them.
			/// </summary>
			public Builder SetAutoCancel(bool autoCancel) => this;

			public Builder SetVisibility(NotificationVisibility visibility) => this;

			public Builder SetSmallIcon(int icon) => this;

			public Builder SetContentIntent(PendingIntent intent) => this;

			public Builder SetDefaults(NotificationDefaults defaults) => this;

			public Builder SetContentTitle(string title)
			{
				_notification.Title = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				_notification.Text = text;
				return this;
			}

			public Builder SetSound(Android.Net.Uri sound)
			{
				_notification.Sound = sound;
				return this;
			}

			public Notification Build() => _notification;
		}
	}

	public class PendingIntent
	{
		/// <summary>
		/// Ignores all arguments and wraps no intent, unlike Android, whose PendingIntent launches
		/// the given activity.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
	}
}
