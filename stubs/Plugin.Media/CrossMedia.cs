// Stand-in for the Plugin.Media package, whose camera and gallery are devices: both return a
// MediaFile for the picture file set beforehand in PictureFile; with none set the user cancelled
// and they return null.
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }

    public class Media
    {
        /// <summary>The picture the next photo or pick returns; null cancels.</summary>
        public static string PictureFile { get; set; }

        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Picture());

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Picture());

        static MediaFile Picture() => PictureFile == null ? null : new MediaFile(PictureFile);
    }
}
