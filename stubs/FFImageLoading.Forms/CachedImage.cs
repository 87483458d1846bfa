// Stand-in for FFImageLoading (Xamarin.FFImageLoading, .Forms, .Transformations, .Forms.Platform;
// not served here). CachedImage shows its Source like Xamarin.Forms.Image: it keeps no cache, so a
// file rewritten on disk shows anew when Source is set again, and cache calls have nothing to do.
using System.Threading.Tasks;
using FFImageLoading.Cache;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty CacheTypeProperty =
            BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), CacheType.All);

        public static readonly BindableProperty BitmapOptimizationsProperty =
            BindableProperty.Create(nameof(BitmapOptimizations), typeof(bool), typeof(CachedImage), true);

        public CacheType CacheType
        {
            get => (CacheType)GetValue(CacheTypeProperty);
            set => SetValue(CacheTypeProperty, value);
        }

        public bool BitmapOptimizations
        {
            get => (bool)GetValue(BitmapOptimizationsProperty);
            set => SetValue(BitmapOptimizationsProperty, value);
        }

        /// <summary>Drops the cached copies of the image at key; no copy is kept, so it is done at once.</summary>
        public static Task InvalidateCache(string key, CacheType cacheType, bool removeSimilar = false)
            => Task.CompletedTask;
    }
}

namespace FFImageLoading.Forms.Platform
{
    /// <summary>The Android renderer's set-up call, made once by the activity.</summary>
    public static class CachedImageRenderer
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(bool? enableFastRenderer)
        {
            IsInitialized = true;
        }
    }
}

namespace FFImageLoading
{
    /// <summary>The library's image service. The game only imports this namespace; the stand-in keeps
    /// no cache, so clearing it has nothing to do.</summary>
    public sealed class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public Task InvalidateCacheAsync(CacheType cacheType) => Task.CompletedTask;
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>The library's round crop. The game only imports this namespace and applies no
    /// transformation, so this one carries only its settings.</summary>
    public class CircleTransformation
    {
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
    }
}
