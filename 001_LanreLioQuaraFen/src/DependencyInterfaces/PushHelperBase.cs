using System.Collections.Generic;
using System.Threading.Tasks;
using LanreLio.QuaraFen.Common;
using Xamarin.Forms;

namespace LanreLio.QuaraFen.DependencyInterfaces
{
	/// <summary>
	/// Push registration of a platform; the shared code gets it from DependencyService.
	/// </summary>
	public abstract class PushHelperBase
	{
		public abstract void RegisterPush();

		public abstract void UnregisterPush();

		/// <summary>
		/// Asks the portal for the user's id: the id, "0" for wrong credentials, "" when the portal cannot be reached.
		/// </summary>
		public Task<string> GetUserId(string username, string password)
		{
			return DependencyService.Get<IWebService>().Post(Constants.GetUrl(Area.UserId), new Dictionary<string, string>
			{
				{ "username", username },
				{ "password", password }
			});
		}
	}
}
