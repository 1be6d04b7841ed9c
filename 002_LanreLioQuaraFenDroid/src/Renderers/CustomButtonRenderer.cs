/*
 * Registers the stock ButtonRenderer for CustomButton, so it draws exactly as a standard
 * Xamarin.Forms button.
 */
using Android.Content;
using LanreLio.QuaraFen.Controls;
using LanreLio.QuaraFen.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomButton), typeof(CustomButtonRenderer))]
namespace LanreLio.QuaraFen.Droid.Renderers
{
    public class CustomButtonRenderer : ButtonRenderer
    {
    }
}
