// Stand-in of Android.Content(.PM) and Android.Preferences: context, intents, package info, shared preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.OS;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public string PackageName => PM.PackageManager.ManifestValue("package");

		public Context ApplicationContext => Android.App.Application.Context;

		public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

		/// <summary>
		/// Every intent started, in order.
		/// </summary>
		public static List<Intent> StartedActivities { get; } = new List<Intent>();

		public void StartActivity(Intent intent)
		{
			StartedActivities.Add(intent);
			Console.WriteLine("start activity: " + intent);
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTop = 0x4000000,
		NewTask = 0x10000000
	}

	public class Intent : Java.Lang.Object
	{
		public Intent(string action)
		{
			Action = action;
		}

		/// <summary>
		/// Stores the class name as the action; Android's constructor instead sets the target
		/// component, with no action.
		/// </summary>
		public Intent(Context packageContext, Type type)
		{
			Action = type.Name;
		}

		public string Action { get; }

		public Android.Net.Uri Data { get; private set; }

		public ActivityFlags Flags { get; private set; }

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

		public Intent PutExtra(string name, string value)
		{
			Extras[name] = value;
			return this;
		}

		/// <summary>
		/// Ignores the bundle; Android copies its extras in.
		/// </summary>
		public Intent PutExtras(Bundle extras) => this;

		public override string ToString() => $"{Action} {Data} {Flags} {string.Join(" ", Extras)}";
	}

	public interface ISharedPreferences
	{
		bool GetBoolean(string key, bool defValue);

		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean(string key, bool value);

		bool Commit();
	}
}

namespace Android.Content.PM
{
	public class PackageInfo
	{
		public string VersionName { get; set; }

		public int VersionCode { get; set; }
	}

	/// <summary>
	/// Reads the app's Properties/AndroidManifest.xml in the output folder.
	/// </summary>
	public class PackageManager
	{
		static readonly XElement Manifest = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));

		internal static string ManifestValue(string name) => (string)Manifest.Attributes().First(a => a.Name.LocalName == name);

		/// <summary>
		/// Ignores name and flags, reading the manifest; Android throws for an unknown package.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, int flags)
		{
			return new PackageInfo { VersionName = ManifestValue("versionName"), VersionCode = int.Parse(ManifestValue("versionCode")) };
		}
	}
}

namespace Android.Preferences
{
	using Android.Content;

	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new SharedPreferences();

		/// <summary>
		/// Kept in a file of "key=value" lines under the device's data folder.
		/// </summary>
		class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
		{
			static string FilePath => DeviceData.Path("shared_prefs.txt");

			readonly Dictionary<string, string> _values = File.Exists(FilePath)
				? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => pair[1])
				: new Dictionary<string, string>();

			public bool GetBoolean(string key, bool defValue) => _values.TryGetValue(key, out var value) ? bool.Parse(value) : defValue;

			/// <summary>
			/// Edits go to the preferences themselves, so puts show before Commit; Android shows
			/// them only after commit or apply.
			/// </summary>
			public ISharedPreferencesEditor Edit() => this;

			public ISharedPreferencesEditor PutBoolean(string key, bool value)
			{
				_values[key] = value.ToString();
				return this;
			}

			public bool Commit()
			{
				File.WriteAllLines(FilePath, _values.Select(pair => pair.Key + "=" + pair.Value));
				return true;
			}
		}
	}
}
