/*
 * Platform operations: Android shared settings, closing the app, opening system settings, Oreo
 * check.
 */
namespace LanreLio.QuaraFen.DependencyInterfaces
{
	public interface IPlatformHelper
	{
		void AndroidSetSharedSetting(string settingName, bool value);

		void CloseApp();

		void OpenSystemAppSettings();

		bool IsAndroidOreoOrGreater();
	}
}
