using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanreLio.QuaraFen.Common
{
	/// <summary>
	/// XAML markup extension: {common:Translate Key} gives TranslationService's text for Key.
	/// </summary>
	[ContentProperty(nameof(Text))]
	public class TranslateExtension : IMarkupExtension
	{
		public string Text { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			return TranslationService.Current.GetLocalizedString(Text);
		}
	}
}
