/*
 * Replaces the renderer for every Xamarin.Forms Entry in the app, giving each native text field a
 * transparent background.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using LanreLio.QuaraFen.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(CustomTextBoxRenderer))]
namespace LanreLio.QuaraFen.Droid.Renderers
{
    public class CustomTextBoxRenderer : EntryRenderer

    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // Must follow the base call, which creates the native control; the plain color
            // replaces the default background drawable.
            Control?.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }
    }
}
