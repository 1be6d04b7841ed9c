/*
 * Shows a bar that slides across the view again and again while IsRunning is true. The property
 * callback starts or cancels the loop. Both paths run on the main thread and share one
 * cancellation source, so a new start replaces an earlier loop, and cancelling also hides the
 * view.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanreLio.QuaraFen.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IndeterminateProgressBar: ContentView
	{
		private CancellationTokenSource _animationCancellationTokenSource;

		public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(
			nameof(IsRunning), 
			typeof(bool), 
			typeof(IndeterminateProgressBar), 
			default(bool), 
			BindingMode.OneWay, 
			null, 
			IsRunning_PropertyChanged);

		public bool IsRunning {
			get { return (bool)GetValue(IsRunningProperty); }
			set { SetValue(IsRunningProperty, value); }
		}

		public IndeterminateProgressBar()
		{
			InitializeComponent();

			SizeChanged += OnSizeChanged;
		}

		private void OnSizeChanged (object sender, EventArgs e)
		{
			// The bar is a fifth of the view's width; a width of 300 gives 60.
			loadingBarGrid.WidthRequest = Width * 0.2;
		}

		private static void IsRunning_PropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			var instance = bindable as IndeterminateProgressBar;
			if (instance != null)
			{
				if ((bool)newvalue)
				{
					instance.RunAnimation();
				}
				else
				{
					instance.CancelAnimation();
				}
			}
		}

		private void CancelAnimation()
		{
			Device.BeginInvokeOnMainThread(
				() => 
				{ 
					_animationCancellationTokenSource?.Cancel();
					IsVisible = false;
				});
		}

		private void RunAnimation()
		{
			Device.BeginInvokeOnMainThread(
				async () =>
				{
					// Stops a previous loop at once; CancelAnimation would run later and stop this one.
					_animationCancellationTokenSource?.Cancel();
					_animationCancellationTokenSource = new CancellationTokenSource();
					var token = _animationCancellationTokenSource.Token;

					IsVisible = true;

					while (!token.IsCancellationRequested)
					{
						// Places the bar one bar width off the left edge before each pass.
						loadingBarGrid.TranslationX = loadingBarGrid.WidthRequest * -1.0;

						try
						{
							// Slides the bar past the right edge over 1.6 seconds. The token is
							// not passed here, so a pass that has started runs to its end.
							await loadingBarGrid.TranslateTo(Width + loadingBarGrid.WidthRequest , loadingBarGrid.Y, 1600, Easing.CubicInOut);					
							// Cancelling makes this delay throw. The empty catch swallows that,
							// and the loop condition then ends the loop.
							await Task.Delay(50, token);                             
						}                           
						catch
						{ }
					}

				});
		}
	}
}
