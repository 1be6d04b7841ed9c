// Stand-in of the Android launcher: starts the app's main activity as the device does, then keeps the app running until Enter.
using System;
using Android.App;
using LanreLio.QuaraFen.Droid;
using LanreLio.QuaraFen.Droid.Helper;

namespace Launcher
{
	public static class Program
	{
		/// <summary>
		/// Starts MainActivity, then delivers the device's first Firebase token as Firebase does.
		/// </summary>
		public static MainActivity Start()
		{
			var activity = new MainActivity();
			new Instrumentation().CallActivityOnCreate(activity, null);
			new FirebaseRegistrationService().OnTokenRefresh();
			return activity;
		}

		public static void Main()
		{
			Start();
			Console.ReadLine();
		}
	}
}
