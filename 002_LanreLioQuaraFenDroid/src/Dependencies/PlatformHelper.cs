/*
 * Gives shared code Android-specific actions through the DependencyService: writing a boolean to
 * the app's default shared preferences, closing the current task, and opening the system settings
 * page for the app. Each call reaches the platform through the static Application context or
 * MainActivity.CurrentActivity, so callers pass in no context.
 */
using Android.Widget;
using LanreLio.QuaraFen.DependencyInterfaces;
using Xamarin.Forms;
using LanreLio.QuaraFen.Droid.Dependencies;
using Android.Content;
using Android.App;
using Android.Preferences;
using Android.Net;
using Application = Android.App.Application;

[assembly: Dependency(typeof(PlatformHelper))]
namespace LanreLio.QuaraFen.Droid.Dependencies
{
    class PlatformHelper : IPlatformHelper
    {
        public void AndroidSetSharedSetting(string settingName, bool value)
        {
            // Writes to the default preferences file, the same one FirebaseNotificationService
            // reads its PushEnabled and PushSoundEnabled switches from; Commit writes
            // synchronously before returning.
            var settings = PreferenceManager.GetDefaultSharedPreferences(Application.Context);            
            var settingsEditor = settings.Edit();
            settingsEditor.PutBoolean(settingName, value);
            settingsEditor.Commit();
        }

        public void CloseApp()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            MainActivity.CurrentActivity.FinishAndRemoveTask();
#pragma warning restore CS0618 // Type or member is obsolete
        }

        public void OpenSystemAppSettings()
        {
            // Below Android 8.0 (API 26) the method does nothing.
            if (IsAndroidOreoOrGreater())
            {
                try
                {
                    Intent intent = new Intent("android.settings.APP_NOTIFICATION_SETTINGS");
                    // NewTask is needed because the activity is started from the application
                    // context, not from an activity.
                    intent.AddFlags(ActivityFlags.NewTask);
                    // The screen reads the package from this extra and closes at once without it.
                    intent.PutExtra("android.provider.extra.APP_PACKAGE", Application.Context.ApplicationContext.PackageName);
                    Uri uri = Uri.FromParts("package", Application.Context.ApplicationContext.PackageName, null);
                    intent.SetData(uri);
                    Application.Context.StartActivity(intent);
                }
                catch
                {
                    // If the notification settings screen cannot be started, this falls back to
                    // the general app details page for the same package.
                    Intent intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS");
                    intent.AddFlags(ActivityFlags.NewTask);
                    Uri uri = Uri.FromParts("package", Application.Context.ApplicationContext.PackageName, null);
                    intent.SetData(uri);
                    Application.Context.StartActivity(intent);
                }
            }

        }

        public bool IsAndroidOreoOrGreater()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            return Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O;
#pragma warning restore CS0618 // Type or member is obsolete
        }
    }
}
