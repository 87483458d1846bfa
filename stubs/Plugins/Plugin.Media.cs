// Stand-in for Plugin.Media (Xam.Plugin.Media; not served here): PickPhotoAsync opens the gallery
// and waits until the user picks an image file of this machine: the host or a test answers with
// CrossMedia.Answer(path), or Answer(null) to cancel (the result is then null). With
// PhotoSize.MaxWidthHeight the photo is scaled down to MaxWidthHeight pixels, as the plugin does.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Plugins;
using SkiaSharp;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int? MaxWidthHeight { get; set; }
    }

    /// <summary>The picked photo: its path and content.</summary>
    public class MediaFile : IDisposable
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() => streamGetter();

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default(CancellationToken));
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        internal static readonly PendingPick Pick = new PendingPick();

        public static IMedia Current { get; } = new MediaImplementation();

        /// <summary>True while the gallery is open.</summary>
        public static bool IsPicking => Pick.IsOpen;

        /// <summary>Picks the image at path in the open gallery (null cancels); false when none is open.</summary>
        public static bool Answer(string path) => Pick.Answer(path);
    }

    public class MediaImplementation : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public async Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default(CancellationToken))
        {
            string path = await CrossMedia.Pick.Open();
            if (path == null)
                return null;
            byte[] bytes = File.ReadAllBytes(path);
            if (options?.PhotoSize == PhotoSize.MaxWidthHeight && options.MaxWidthHeight > 0)
                bytes = ScaleDown(bytes, options.MaxWidthHeight.Value);
            return new MediaFile(path, () => new MemoryStream(bytes, false));
        }

        /// <summary>The image scaled so its longer side is at most max pixels (unchanged when it is
        /// already, or when it is no image SkiaSharp reads).</summary>
        static byte[] ScaleDown(byte[] bytes, int max)
        {
            using (var codec = SKCodec.Create(new MemoryStream(bytes)))
            {
                if (codec == null)
                    return bytes;
                var format = codec.EncodedFormat == SKEncodedImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
                using (var bitmap = SKBitmap.Decode(codec))
                {
                    int longer = Math.Max(bitmap.Width, bitmap.Height);
                    if (longer <= max)
                        return bytes;
                    double scale = (double)max / longer;
                    var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                    using (var scaled = bitmap.Resize(info, SKFilterQuality.High))
                    using (var image = SKImage.FromBitmap(scaled))
                    using (var data = image.Encode(format, 90))
                        return data.ToArray();
                }
            }
        }
    }
}
