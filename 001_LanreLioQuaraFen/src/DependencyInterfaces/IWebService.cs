/*
 * Platform web access: posting form fields for a text reply, and saving images to the gallery.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LanreLio.QuaraFen.DependencyInterfaces
{
	public interface IWebService
	{
		Task<string> Post(string url, Dictionary<string, string> param);

		Task<bool> SaveImageToGallery(string url);
	}
}
