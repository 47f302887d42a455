// Stand-in for Glide (Com.Bumptech.Glide), the image loader: loads a picture from its URL into an ImageView, fetched
// off the UI thread and set on it; the request options (circle crop, no caching) are taken but not applied.
using System.Net.Http;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Widget;
using Com.Bumptech.Glide.Request;

namespace Com.Bumptech.Glide
{
    public static class Glide
    {
        public static RequestManager With(Android.Support.V4.App.Fragment fragment) => new RequestManager();
    }

    public sealed class RequestManager : Java.Lang.Object
    {
        internal RequestManager() { }

        public RequestBuilder Load(string url) => new RequestBuilder(url);
    }

    public sealed class RequestBuilder : Java.Lang.Object
    {
        static readonly HttpClient Http = new HttpClient();
        readonly string url;

        internal RequestBuilder(string url) { this.url = url; }

        public RequestBuilder Apply(RequestOptions options) => this;

        /// <summary>A picture that cannot be fetched or read leaves the view as it is.</summary>
        public void Into(ImageView view)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            Task.Run(async () =>
            {
                var bytes = await Http.GetByteArrayAsync(url);
                var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                view.Post(() => view.SetImageBitmap(bitmap));
            });
        }
    }
}

namespace Com.Bumptech.Glide.Request
{
    public class RequestOptions : Java.Lang.Object
    {
        public RequestOptions Apply(RequestOptions options) => this;

        public static RequestOptions CircleCropTransform() => new RequestOptions();

        public static RequestOptions SkipMemoryCacheOf(bool skipMemoryCache) => new RequestOptions();

        public static RequestOptions DiskCacheStrategyOf(Load.Engine.DiskCacheStrategy strategy) => new RequestOptions();
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public sealed class DiskCacheStrategy : Java.Lang.Object
    {
        public static readonly DiskCacheStrategy None = new DiskCacheStrategy();

        DiskCacheStrategy() { }
    }
}
