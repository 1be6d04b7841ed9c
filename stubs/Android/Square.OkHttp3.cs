// Stand-in of OkHttp: builds the request and hands it to HttpClient.
using System.Net.Http;
using System.Threading.Tasks;

namespace Square.OkHttp3
{
	public class RequestBody
	{
		internal HttpContent Content { get; set; }
	}

	public class MultipartBody : RequestBody
	{
		public const string Form = "multipart/form-data";

		public class Builder
		{
			readonly MultipartFormDataContent _content = new MultipartFormDataContent();

			/// <summary>
			/// The type is ignored and the body is always multipart/form-data; OkHttp's default is
			/// multipart/mixed.
			/// </summary>
			public Builder SetType(string type) => this;

			public Builder AddFormDataPart(string name, string value)
			{
				_content.Add(new StringContent(value), name);
				return this;
			}

			public MultipartBody Build() => new MultipartBody { Content = _content };
		}
	}

	public class Request
	{
		internal string Address { get; set; }

		internal RequestBody Body { get; set; }

		public class Builder
		{
			readonly Request _request = new Request();

			public Builder Url(string url)
			{
				_request.Address = url;
				return this;
			}

			public Builder Post(RequestBody body)
			{
				_request.Body = body;
				return this;
			}

			public Request Build() => _request;
		}
	}

	public class OkHttpClient
	{
		internal static readonly HttpClient Client = new HttpClient();

		public Call NewCall(Request request) => new Call(request);
	}

	public class Call
	{
		readonly Request _request;

		internal Call(Request request)
		{
			_request = request;
		}

		/// <summary>
		/// Always posts; OkHttp sends a GET when the request sets no method.
		/// </summary>
		public async Task<Response> ExecuteAsync() => new Response(await OkHttpClient.Client.PostAsync(_request.Address, _request.Body.Content));
	}

	public class Response
	{
		readonly HttpResponseMessage _message;

		internal Response(HttpResponseMessage message)
		{
			_message = message;
		}

		public bool IsSuccessful => _message.IsSuccessStatusCode;

		public ResponseBody Body() => new ResponseBody(_message.Content);
	}

	public class ResponseBody
	{
		readonly HttpContent _content;

		internal ResponseBody(HttpContent content)
		{
			_content = content;
		}

		public Task<string> StringAsync() => _content.ReadAsStringAsync();
	}
}
