// Stand-in of the smaller Android namespaces: Net.Uri, Media, Util.Log, Runtime, Graphics, Views, Widget.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Net
{
	public class Uri
	{
		readonly string _text;

		Uri(string text)
		{
			_text = text;
		}

		public static Uri Parse(string uriString) => new Uri(uriString);

		/// <summary>
		/// Joins the parts without encoding them; Android's fromParts encodes the scheme-specific
		/// part and fragment.
		/// </summary>
		public static Uri FromParts(string scheme, string ssp, string fragment) => new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

		public override string ToString() => _text;
	}
}

namespace Android.Media
{
	public enum AudioContentType
	{
		Sonification = 4
	}

	public enum AudioUsageKind
	{
		Notification = 5
	}

	public class AudioAttributes
	{
		public class Builder
		{
			/// <summary>
			/// Content type and usage are ignored, and Build returns empty attributes; Android's
			/// builder keeps both.
			/// </summary>
			public Builder SetContentType(AudioContentType contentType) => this;

			public Builder SetUsage(AudioUsageKind usage) => this;

			public AudioAttributes Build() => new AudioAttributes();
		}
	}
}

namespace Android.Util
{
	public enum LogPriority
	{
		Debug = 3,
		Info = 4
	}

	/// <summary>
	/// Prints to the console.
	/// </summary>
	public static class Log
	{
		public static void WriteLine(LogPriority priority, string tag, string msg) => Console.WriteLine($"{priority} {tag}: {msg}");

		public static void Debug(string tag, string msg) => WriteLine(LogPriority.Debug, tag, msg);
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}

namespace Android.Graphics
{
	public readonly struct Color
	{
		public Color(int argb)
		{
			Argb = argb;
		}

		public int Argb { get; }

		public static Color Transparent => new Color(0);
	}
}

namespace Android.Graphics.Drawables
{
	public class ColorDrawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; }
	}
}

namespace Android.Views
{
	public class View : Java.Lang.Object
	{
		public ColorDrawable Background { get; private set; }

		public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
	}
}

namespace Android.Widget
{
	public class Button : Android.Views.View
	{
	}

	public class EditText : Android.Views.View
	{
	}
}
