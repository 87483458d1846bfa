// Stand-in for SkiaSharp.Views.Forms (not served here): SKCanvasView raises PaintSurface with a
// raster SkiaSharp surface of its size in device pixels (size x screen density) whenever it gets a
// new size or is invalidated, and shows what was drawn as an image.
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : ContentView
    {
        readonly Image picture = new Image { Aspect = Aspect.Fill };
        SKSizeI drawnSize;
        bool redrawPosted;

        public SKCanvasView()
        {
            Content = picture;
        }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>The size of the last surface drawn, in pixels.</summary>
        public SKSize CanvasSize => drawnSize;

        /// <summary>Asks for a redraw, done on the main thread once the current work is over (at once
        /// when no platform runs).</summary>
        public void InvalidateSurface()
        {
            if (!HasPlatform())
            {
                Draw();
                return;
            }
            if (redrawPosted)
                return;
            redrawPosted = true;
            Device.BeginInvokeOnMainThread(() =>
            {
                redrawPosted = false;
                Draw();
            });
        }

        static bool HasPlatform()
        {
            try
            {
                _ = Device.IsInvokeRequired;
                return true;
            }
            catch (InvalidOperationException)
            {
                return false; // Forms.Init not run
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (PixelSize() != drawnSize)
                Draw();
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        SKSizeI PixelSize()
        {
            double density = DeviceDisplay.MainDisplayInfo.Density > 0 ? DeviceDisplay.MainDisplayInfo.Density : 1;
            return new SKSizeI((int)Math.Round(Math.Max(Width, 0) * density), (int)Math.Round(Math.Max(Height, 0) * density));
        }

        void Draw()
        {
            var size = PixelSize();
            if (size.Width <= 0 || size.Height <= 0)
                return;
            drawnSize = size;
            var info = new SKImageInfo(size.Width, size.Height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
                using (var image = surface.Snapshot())
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    byte[] png = data.ToArray();
                    picture.Source = ImageSource.FromStream(() => new MemoryStream(png));
                }
            }
        }
    }
}
