// Stand-in for Google Maps for Android (Android.Gms.Maps, Android.Gms.Maps.Model): a map that keeps the markers put
// on it and the camera's last move; a MapFragment hands its map to the ready callback on the UI thread.
using System.Collections.Generic;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    [Register("com/google/android/gms/maps/MapFragment")]
    public class MapFragment : Android.App.Fragment
    {
        readonly GoogleMap map = new GoogleMap();

        public void GetMapAsync(IOnMapReadyCallback callback) => new Handler(Looper.MainLooper).Post(() => callback.OnMapReady(map));
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly List<Marker> markers = new List<Marker>();
        CameraUpdate camera;

        public UiSettings UiSettings { get; } = new UiSettings();

        public void Clear() => markers.Clear();

        public Marker AddMarker(MarkerOptions options)
        {
            // Only the position is taken from the options.
            var marker = new Marker(options.Position);
            markers.Add(marker);
            return marker;
        }

        /// <summary>
        /// Only stores the update; unlike the real map, the camera does not move.
        /// </summary>
        public void AnimateCamera(CameraUpdate update) => camera = update;
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool MapToolbarEnabled { get; set; } = true;
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(LatLng target, float zoom) { Target = target; Zoom = zoom; }
        internal LatLng Target { get; }
        internal float Zoom { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(latLng, zoom);
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position { get; private set; }

        public MarkerOptions SetPosition(LatLng latLng)
        {
            Position = latLng;
            return this;
        }
    }

    public sealed class Marker : Java.Lang.Object
    {
        internal Marker(LatLng position) { Position = position; }
        internal LatLng Position { get; }
    }
}
