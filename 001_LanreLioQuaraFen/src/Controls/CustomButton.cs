using Xamarin.Forms;

namespace LanreLio.QuaraFen.Controls
{
	/// <summary>
	/// A Button that CustomButtonRenderer draws on Android.
	/// </summary>
	public class CustomButton : Button
	{
	}
}
