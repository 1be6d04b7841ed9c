// Stand-in of Android.OS: Bundle, Build.VERSION, Environment, and the device's main thread and data folder.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
	public class Bundle
	{
		public void PutString(string key, string value)
		{
		}
	}

	public enum BuildVersionCodes
	{
		O = 26
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Android 13 unless set lower to act as an older device.
			/// </summary>
			public static BuildVersionCodes SdkInt { get; set; } = (BuildVersionCodes)33;
		}
	}

	public static class Environment
	{
		public const string DirectoryDownloads = "Download";

		public static Java.IO.File GetExternalStoragePublicDirectory(string type)
		{
			return new Java.IO.File(Directory.CreateDirectory(DeviceData.Path(type)).FullName);
		}
	}

	/// <summary>
	/// The device's data, under $ANDROID_DATA_DIR (default: a folder in the temp dir), so a second start sees the first one's.
	/// </summary>
	static class DeviceData
	{
		internal static string Path(string name)
		{
			var folder = System.Environment.GetEnvironmentVariable("ANDROID_DATA_DIR") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data");
			Directory.CreateDirectory(folder);
			return System.IO.Path.Combine(folder, name);
		}
	}

	/// <summary>
	/// The main (UI) thread: runs what is posted to it one after another; awaits on it come back to it.
	/// </summary>
	sealed class Looper : SynchronizationContext
	{
		static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
		internal static readonly Thread MainThread = new Thread(Loop) { IsBackground = true, Name = "main" };

		static Looper() => MainThread.Start();

		static void Loop()
		{
			SetSynchronizationContext(new Looper());
			foreach (var action in Queue.GetConsumingEnumerable())
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
			}
		}

		internal static void Post(Action action) => Queue.Add(action);

		/// <summary>
		/// Runs the action on the main thread and waits for it.
		/// </summary>
		internal static void Send(Action action)
		{
			if (Thread.CurrentThread == MainThread)
			{
				action();
				return;
			}
			var done = new TaskCompletionSource();
			Post(() =>
			{
				try
				{
					action();
					done.SetResult();
				}
				catch (Exception e)
				{
					done.SetException(e);
				}
			});
			done.Task.GetAwaiter().GetResult();
		}

		public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

		public override void Send(SendOrPostCallback d, object state) => Send(() => d(state));

		public override SynchronizationContext CreateCopy() => this;
	}
}
