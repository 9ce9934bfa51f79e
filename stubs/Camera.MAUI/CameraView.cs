// Stand-in for Camera.MAUI's CameraView, the phone's cameras: LoadCameras is the device reporting the
// cameras it has (each with what its lens sees, set by the host); the view starts and stops the chosen
// camera and snapshots the running camera's frame.
using System.Collections.ObjectModel;

namespace Camera.MAUI;

public enum ImageFormat { JPEG }

public class CameraInfo
{
    /// <summary>What the lens sees, as JPEG bytes.</summary>
    public byte[] Frame { get; set; } = [];
}

public class CameraView : View
{
    public event EventHandler? CamerasLoaded;

    public ObservableCollection<CameraInfo> Cameras { get; } = [];
    public CameraInfo? Camera { get; set; }
    public CameraInfo? Running { get; private set; }

    public void LoadCameras(params CameraInfo[] cameras)
    {
        foreach (var camera in cameras) Cameras.Add(camera);
        CamerasLoaded?.Invoke(this, EventArgs.Empty);
    }

    public Task StartCameraAsync()
    {
        Running = Camera;
        return Task.CompletedTask;
    }

    public Task StopCameraAsync()
    {
        Running = null;
        return Task.CompletedTask;
    }

    public ImageSource? GetSnapShot(ImageFormat format) =>
        Running == null ? null : ImageSource.FromStream(() => new MemoryStream(Running.Frame));
}
