/*
 * Reports the installed app's version string to shared code through the Xamarin.Forms
 * DependencyService, built from the Android package info.
 */
using LanreLio.QuaraFen.Droid.Dependencies;
using LanreLio.QuaraFen.DependencyInterfaces;
using Android.Content;
using Android.Content.PM;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppVersionService))]
namespace LanreLio.QuaraFen.Droid.Dependencies
{
    public class AppVersionService : IAppVersionService
    {
        public string AppVersion
        {
            get
            {
                try
                {
                    var context = Android.App.Application.Context;
                    PackageInfo packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                    // Joins the version name and code with a dot, so name "1.4" and code 12 give
                    // "1.4.12"; any failure in the lookup returns "---" instead.
                    var androidVersion = packageInfo.VersionName + "." + packageInfo.VersionCode;
                    return androidVersion;
                }
                catch
                {
                    return "---";
                }
            }
        }
    }
}
