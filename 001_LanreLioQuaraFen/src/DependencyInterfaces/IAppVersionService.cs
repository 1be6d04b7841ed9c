/*
 * Lets shared code read the app's version text from the platform.
 */
namespace LanreLio.QuaraFen.DependencyInterfaces
{
	public interface IAppVersionService
	{
		string AppVersion { get; }
	}
}
