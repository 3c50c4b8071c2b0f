// Stand-in for Plugin.Media.Abstractions: the picture file and the options the app passes.
namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        /// <summary>
        /// Unlike Plugin.Media's MediaFile, this one offers only Path, with no GetStream or
        /// AlbumPath.
        /// </summary>
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public enum CameraDevice { Rear, Front }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; }
        public int CustomPhotoSize { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int? MaxWidthHeight { get; set; }
        public CameraDevice DefaultCamera { get; set; }
    }
}
