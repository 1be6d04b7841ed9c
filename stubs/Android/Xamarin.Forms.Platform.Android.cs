// Stand-in of Xamarin.Forms.Platform.Android: Forms.Init, the activity that shows the app's pages, and the renderers that the app extends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Widget;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public static class Forms
	{
		public static void Init(Context activity, Bundle bundle)
		{
			Device.PlatformServices = new PlatformServices();
			DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
			DependencyService.Register<IDeserializer, Deserializer>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}

		class PlatformServices : IPlatformServices
		{
			public bool IsInvokeRequired => Thread.CurrentThread != Looper.MainThread;

			public string RuntimePlatform => Device.Android;

			/// <summary>
			/// This stub always gives Light, while Xamarin.Forms reads the device's night-mode
			/// setting.
			/// </summary>
			public OSAppTheme RequestedTheme => OSAppTheme.Light;

			public void BeginInvokeOnMainThread(Action action) => Looper.Post(action);

			public Ticker CreateTicker() => new TimerTicker();

			public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

			/// <summary>
			/// Every named size is 14 here, while Xamarin.Forms gives each NamedSize its own size.
			/// </summary>
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

			/// <summary>
			/// Every view measures 40 by 20 here, while Xamarin.Forms measures the native view.
			/// </summary>
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(40, 20));

			/// <summary>
			/// The hashes, streams, storage, URI opening and Device.StartTimer throw here, while
			/// Xamarin.Forms provides them.
			/// </summary>
			public string GetHash(string input) => throw new NotSupportedException();

			public string GetMD5Hash(string input) => throw new NotSupportedException();

			public Color GetNamedColor(string name) => throw new NotSupportedException();

			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

			public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

			public void OpenUriAction(Uri uri) => throw new NotSupportedException();

			public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();

			public void QuitApplication() => throw new NotSupportedException();
		}

		/// <summary>
		/// Sends the animation signals on the main thread about 60 times a second.
		/// </summary>
		class TimerTicker : Ticker
		{
			Timer _timer;

			protected override void EnableTimer() => _timer = new Timer(_ => Looper.Post(() => SendSignals()), null, 0, 16);

			protected override void DisableTimer() => _timer?.Dispose();
		}

		class SystemResourcesProvider : ISystemResourcesProvider
		{
			/// <summary>
			/// Gives an empty dictionary, while Xamarin.Forms fills it with the Device.Styles
			/// entries.
			/// </summary>
			public IResourceDictionary GetSystemResources() => new ResourceDictionary();
		}

		/// <summary>
		/// Application.Properties in a file under the device's data folder.
		/// </summary>
		class Deserializer : IDeserializer
		{
			static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

			static string FilePath => DeviceData.Path("properties.xml");

			public Task<IDictionary<string, object>> DeserializePropertiesAsync()
			{
				if (!File.Exists(FilePath))
				{
					return Task.FromResult<IDictionary<string, object>>(null);
				}
				using (var stream = File.OpenRead(FilePath))
				{
					return Task.FromResult((IDictionary<string, object>)Serializer.ReadObject(stream));
				}
			}

			public Task SerializePropertiesAsync(IDictionary<string, object> properties)
			{
				using (var stream = File.Create(FilePath))
				{
					Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
				}
				return Task.CompletedTask;
			}
		}
	}

	public class FormsAppCompatActivity : global::Android.App.Activity
	{
		/// <summary>
		/// Shows the application's MainPage, and each page that becomes MainPage later.
		/// </summary>
		public void LoadApplication(Application application)
		{
			application.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(Application.MainPage))
				{
					Show(application.MainPage);
				}
			};
			Show(application.MainPage);
		}

		/// <summary>
		/// Creates the registered renderer of every element in the page, also of those added later, then sends Appearing; the page may show alerts and sheets from then on.
		/// </summary>
		void Show(Page page)
		{
			page.IsPlatformEnabled = true;
			page.DescendantAdded += (s, e) => CreateRenderer(e.Element);
			foreach (var element in page.Descendants())
			{
				CreateRenderer(element);
			}
			Console.WriteLine("screen: " + page.GetType().Name);
			page.SendAppearing();
		}

		void CreateRenderer(Element element)
		{
			if (element is VisualElement visualElement && Platform.GetRenderer(visualElement) == null)
			{
				Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, this)?.SetElement(visualElement);
			}
		}
	}

	public static class Platform
	{
		static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

		public static IVisualElementRenderer GetRenderer(VisualElement element) => Renderers.TryGetValue(element, out var renderer) ? renderer : null;

		internal static void SetRenderer(VisualElement element, IVisualElementRenderer renderer) => Renderers.AddOrUpdate(element, renderer);
	}

	public interface IVisualElementRenderer : IRegisterable
	{
		void SetElement(VisualElement element);
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }

		public TElement NewElement { get; }
	}

	public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
	{
		public TView Element { get; private set; }

		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control) => Control = control;

		public void SetElement(VisualElement element)
		{
			var oldElement = Element;
			Element = (TView)element;
			Platform.SetRenderer(element, this);
			OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
		}
	}

	public class EntryRenderer : ViewRenderer<Entry, EditText>
	{
		/// <summary>
		/// Only creates the EditText; unlike Xamarin.Forms, no Entry property such as Text or its
		/// colors reaches it.
		/// </summary>
		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			if (Control == null)
			{
				SetNativeControl(new EditText());
			}
		}
	}

	public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			if (Control == null)
			{
				SetNativeControl(new global::Android.Widget.Button());
			}
		}
	}

	/// <summary>
	/// Loads the element's Source into an Android WebView, and raises the element's Navigated on each page finished.
	/// </summary>
	public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
	{
		public WebViewRenderer(Context context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
		{
			if (Control == null)
			{
				SetNativeControl(new global::Android.Webkit.WebView());
				Control.SetWebViewClient(new Client(this));
			}
			if (e.OldElement != null)
			{
				e.OldElement.PropertyChanged -= Element_PropertyChanged;
			}
			e.NewElement.PropertyChanged += Element_PropertyChanged;
			Load();
		}

		void Element_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == WebView.SourceProperty.PropertyName)
			{
				Load();
			}
		}

		void Load()
		{
			// Only URL sources load here, while Xamarin.Forms also loads HtmlWebViewSource.
			if (Element.Source is UrlWebViewSource source)
			{
				Control.LoadUrl(source.Url);
			}
		}

		class Client : global::Android.Webkit.WebViewClient
		{
			readonly WebViewRenderer _renderer;

			public Client(WebViewRenderer renderer)
			{
				_renderer = renderer;
			}

			public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
			{
				_renderer.Element.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url, WebNavigationResult.Success));
			}
		}
	}
}
