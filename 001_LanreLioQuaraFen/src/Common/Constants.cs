using System;

namespace LanreLio.QuaraFen.Common
{
	/// <summary>
	/// The areas of the QuaraFen web portal that the app opens.
	/// </summary>
	public enum Area
	{
		Login,
		Portal,
		UserId
	}

	public static class Constants
	{
		/// <summary>
		/// The app's default language, used while none is saved.
		/// </summary>
		public const string Language = "de";

		/// <summary>
		/// The portal's address; the environment variable QUARAFEN_URL points it elsewhere.
		/// </summary>
		static string PortalUrl => Environment.GetEnvironmentVariable("QUARAFEN_URL") ?? "https://portal.quarafen.example";

		/// <summary>
		/// For example Area.Login with the language "fr" gives PortalUrl + "/login?lang=fr".
		/// </summary>
		public static string GetUrl(Area area)
		{
			return PortalUrl.TrimEnd('/') + "/" + area.ToString().ToLowerInvariant() + "?lang=" + (Settings.Current.Language ?? Language);
		}
	}
}
