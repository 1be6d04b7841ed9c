/*
 * Launcher activity hosting the shared app: OnCreate records the activity, initialises
 * Xamarin.Forms and the push helper, then loads App, whose constructor picks the first page.
 */
using Android.App;
using Android.OS;
using LanreLio.QuaraFen.DependencyInterfaces;
using LanreLio.QuaraFen.Droid.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace LanreLio.QuaraFen.Droid
{
    [Activity(MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The running activity, which PlatformHelper closes.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            CurrentActivity = this;

            Forms.Init(this, savedInstanceState);
            PushHelper.Init(this);
            // This runs before LoadApplication because LoginSucceeded looks up PushHelperBase
            // through DependencyService once a login succeeds.
            DependencyService.Register<PushHelperBase, PushHelper>();

            LoadApplication(new App());
        }
    }
}
