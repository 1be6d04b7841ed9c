// Stand-in of the Java classes that the Android part calls: Java.Lang, Java.Util.Locale, Java.IO.File.
namespace Java.Lang
{
	public class Object
	{
	}

	public sealed class String : Object
	{
		readonly string _value;

		public String(string value)
		{
			_value = value;
		}

		public override string ToString() => _value;
	}
}

namespace Java.Util
{
	public class Locale
	{
		readonly string _name;

		Locale(string name)
		{
			_name = name;
		}

		/// <summary>
		/// The machine's LANG without its encoding: "de_CH.UTF-8" gives "de_CH".
		/// </summary>
		public static Locale Default => new Locale((System.Environment.GetEnvironmentVariable("LANG") ?? "en_US").Split('.')[0]);

		public override string ToString() => _name;
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public string AbsolutePath { get; }
	}
}
