/*
 * Performs network calls for shared code: posting a multipart form and returning the response
 * text, and downloading an image into the public Downloads folder. Both methods report failure as
 * a plain value rather than an exception: Post gives an empty string and SaveImageToGallery gives
 * false. SaveImageToGallery turns WebClient's completion event into an awaitable task through a
 * TaskCompletionSource.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.OS;
using Square.OkHttp3;
using LanreLio.QuaraFen.DependencyInterfaces;
using Xamarin.Forms;
using LanreLio.QuaraFen.Droid.Dependencies;

[assembly: Dependency(typeof(WebService))]
namespace LanreLio.QuaraFen.Droid.Dependencies
{
    public class WebService : IWebService
    {
        public async Task<string> Post(string url, System.Collections.Generic.Dictionary<string, string> param)
        {
            var formBody = new MultipartBody.Builder().SetType(MultipartBody.Form);
            // Keys and Values enumerate in matching order, so index i pairs each key with its own
            // value; entries with a null key or value are left out of the form.
            for (int i = 0; i < param.Count; i++)
            {
                var paramKey = param.Keys.ElementAt(i);
                var paramValue = param.Values.ElementAt(i);

                if (paramKey != null && paramValue != null)
                    formBody.AddFormDataPart(paramKey, paramValue);
            }
            var postBody = formBody.Build();
            var request = new Request.Builder()
                .Url(url)
                .Post(postBody)
                .Build();
            var client = new OkHttpClient();
            try
            {
                var response = await client.NewCall(request).ExecuteAsync();
                // A non-success status, a transport exception or a failure reading the body all
                // fall through to the empty string.
                if (response != null && response.IsSuccessful)
                {
                    try
                    {
                        var json = await response.Body().StringAsync();
                        return json;
                    }
                    catch (Exception exception)
                    { }
                }
            }
            catch (Exception exception) { }

            return string.Empty;
        }

        public async Task<bool> SaveImageToGallery(string url)
        {
            // Relative or malformed URLs return false without starting a download.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return false;

            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            var webClient = new WebClient();
            webClient.DownloadDataCompleted += (s, e) =>
            {
                try
                {
                    // Reading e.Result throws when the download failed or was cancelled, which
                    // lands in the catch and ends in false.
                    if (e.Result != null)
                    {
                        var bytes = e.Result;
                        string path = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
                        // The name comes from the short local date and time with colons and slashes
                        // swapped for dots, so two saves in the same minute write to the same file.
                        string filename = DateTime.Now.ToString("g").Replace(":", ".").Replace("/", ".") + ".jpg";
                        File.WriteAllBytes(System.IO.Path.Combine(path, filename), bytes);
                        tcs.TrySetResult(true);
                    }
                }
#pragma warning disable CS0168
                catch (Exception ex)
#pragma warning restore CS0168
                {
                    ex.ToString();
                }

                // Reached on every path; after a successful save the task is already complete, so
                // this TrySetResult has no effect.
                tcs.TrySetResult(false);
            };
            webClient.DownloadDataAsync(new Uri(url));

            return await tcs.Task;
        }
    }
}
