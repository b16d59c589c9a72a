// Stand-in for android.service.quicksettings: the tile service and the tile the quick-settings panel shows.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Service.QuickSettings
{
    public enum TileState { Inactive = 1, Active = 2 }

    /// <summary>The panel shows State, Label and Subtitle as the app last set them.</summary>
    public class Tile : Java.Lang.Object
    {
        public TileState State { get; set; }
        public string Label { get; set; }
        public string Subtitle { get; set; }

        public void UpdateTile() { }

        public override string ToString() => $"{State} \"{Label}\"" + (Subtitle == null ? "" : $" / \"{Subtitle}\"");
    }

    /// <summary>Bound by the device when the user adds the tile (Device.AddTile).</summary>
    public class TileService : App.Service
    {
        public Tile QsTile { get; internal set; }

        public virtual void OnTileAdded() { }

        public virtual void OnStartListening() { }

        public virtual void OnClick() { }

        public void StartActivityAndCollapse(Intent intent) => StartActivity(intent);

        public void StartActivityAndCollapse(PendingIntent pendingIntent) => StartActivity(pendingIntent.Intent);

        public override IBinder OnBind(Intent intent) => null;
    }
}
