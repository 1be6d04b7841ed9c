using System.Runtime.CompilerServices;
using LanreLio.QuaraFen.DependencyInterfaces;
using Xamarin.Forms;

namespace LanreLio.QuaraFen.Common
{
	/// <summary>
	/// The app's settings, kept in Application.Current.Properties and saved on every change.
	/// </summary>
	public class Settings
	{
		#region Properties

		public static Settings Current { get; } = new Settings();

		public bool TutorialDone { get => Get(false); set => Set(value); }

		/// <summary>
		/// On Android also written to the shared preferences, where FirebaseNotificationService reads it.
		/// </summary>
		public bool PushEnabled { get => Get(true); set => Set(value, true); }

		/// <summary>
		/// On Android also written to the shared preferences, where FirebaseNotificationService reads it.
		/// </summary>
		public bool PushSoundEnabled { get => Get(true); set => Set(value, true); }

		public string Language { get => Get<string>(null); set => Set(value); }

		public bool Autologin { get => Get(false); set => Set(value); }

		public string Username { get => Get<string>(null); set => Set(value); }

		public string Password { get => Get<string>(null); set => Set(value); }

		public string DeviceToken { get => Get<string>(null); set => Set(value); }

		#endregion

		#region Private Methods

		private T Get<T>(T defaultValue, [CallerMemberName] string key = null)
		{
			return Application.Current.Properties.TryGetValue(key, out var value) ? (T)value : defaultValue;
		}

		private void Set(object value, bool shared = false, [CallerMemberName] string key = null)
		{
			Application.Current.Properties[key] = value;
			Application.Current.SavePropertiesAsync();

			if (shared && Device.RuntimePlatform == Device.Android)
			{
				DependencyService.Get<IPlatformHelper>().AndroidSetSharedSetting(key, (bool)value);
			}
		}

		#endregion
	}
}
