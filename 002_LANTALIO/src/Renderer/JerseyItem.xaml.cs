/*
 * Builds a tappable jersey tile that draws a player's name and number over a tinted three-layer
 * jersey image on a SkiaSharp canvas. Each constructor and Update funnel into Constructor, which
 * loads the three layer bitmaps and the typeface once, then attaches a paint handler that redraws
 * from them. That handler captures the jersey colours and the name and number text. Selection
 * state from the IGameController interface only changes the frame border colour, and the A button
 * fires the same OnPress action as a tap.
 */
using LANTALIO.Control;
using System;
using System.IO;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
	public partial class JerseyItem : ContentView, IGameController
	{
        private HLMCore.Model.Jersey Jersey { get; set; }
        private Hockey_Legacy_2.Model.Player Player { get; set; }

        public Action OnPress { get; set; }
        public Action OnLongPress { get; set; }

        /// <summary>
        /// Backing value for GCSelected; setting it directly skips the border colour change.
        /// </summary>
        public bool _GCSelected { get; set; } = false;
        public bool GCSelected 
        { 
            get => _GCSelected; 
            // Every assignment reapplies a border colour, even when the value has not changed.
            set
            {
                _GCSelected = value;
                if (value) GCOnSelect();
                else GCOnUnselect();
            }
        }
        public bool GCIsSelectable 
        { 
            // Only visible tiles count as selectable, and the setter ignores what it is given.
            get => IsVisible; 
            set { } 
        }


        public JerseyItem(HLMCore.Model.Jersey jersey, string name, int number)
        {
            InitializeComponent();
            Jersey = jersey;
            Constructor(jersey, name.ToUpper(), number.ToString());
        }

        public JerseyItem (HLMCore.Model.Jersey jersey, Hockey_Legacy_2.Model.Player player)
        {
            InitializeComponent ();
            Jersey = jersey;
            Player = player;
            Constructor(jersey, Player.LastName.ToUpper(), Player.Number.ToString());
        }
        public JerseyItem(HLMCore.Model.Jersey jersey, Hockey_Legacy_2.Model.Player player, int number)
        {
            InitializeComponent();
            Jersey = jersey;
            Player = player;
            Constructor(jersey, Player.LastName.ToUpper(), number.ToString());
        }

        /// <summary>
        /// Rebuilds the canvas from the stored jersey and the stored player's last name, changing
        /// only the displayed number.
        /// </summary>
        public void Update(int number)
        {
            Constructor(Jersey, Player.LastName.ToUpper(), number.ToString());
        }

        /// <summary>
        /// Can run more than once on the same tile, so it replaces the canvas and the gesture
        /// handlers rather than adding to them.
        /// </summary>
        private void Constructor(HLMCore.Model.Jersey jersey, string name, string number)
        {
            frame.BorderColor = Controller.Theme.SeparatorColor;
            frame.BackgroundColor = Controller.Theme.SeparatorColor;

            SKCanvasView skCanvasView = new SKCanvasView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Only these five accented capitals are changed to plain letters, and all other
            // characters pass through unchanged.
            name = name.Replace("È", "E").Replace("É", "E").Replace("Ä", "A").Replace("Ö", "O").Replace("Á", "A");

			// Resource names are built from jersey.Model, and layers t1, t2 and t3 are drawn in
			// that order, so later layers cover earlier ones.
			Assembly executingAssembly = typeof(JerseyItem).GetTypeInfo().Assembly;
			SKBitmap jerseyOne = GetJerseyElement(executingAssembly, $"LANTALIO.Assets.Jerseys.j{jersey.Model}t1.png");
			SKBitmap jerseyTwo = GetJerseyElement(executingAssembly, $"LANTALIO.Assets.Jerseys.j{jersey.Model}t2.png");
			SKBitmap jerseyThree = GetJerseyElement(executingAssembly, $"LANTALIO.Assets.Jerseys.j{jersey.Model}t3.png");
            SKTypeface typeface = DependencyService.Get<IHLM>().GetJerseyTypeFace();

            // The bitmaps and typeface are decoded once per Constructor call and captured here, so
            // each repaint reuses them instead of reloading resources.
            skCanvasView.PaintSurface += (s, args) =>
            {
                SKImageInfo info = args.Info;
                SKCanvas canvas = args.Surface.Canvas;

                canvas.Clear();
                
                // Text sizes below are multiplied by display density so the lettering keeps the
                // same physical size across screens.
                float usableScale = (float)DeviceDisplay.MainDisplayInfo.Density;
                SKRect rect = info.Rect;


                using (SKPaint paint = new SKPaint())
                {
                    // Each table maps every input level to one channel of ColorOne, so every
                    // pixel's RGB becomes that colour. The null alpha table leaves alpha
                    // unchanged, so the layer's shape still shows.
                    byte[] mapR = new byte[256];
                    byte[] mapG = new byte[256];
                    byte[] mapB = new byte[256];

                    for (int i = 0; i < 256; i++)
                    {
                        mapR[i] = (byte)jersey.ColorOne[0];
                        mapG[i] = (byte)jersey.ColorOne[1];
                        mapB[i] = (byte)jersey.ColorOne[2];
                    }

                    paint.ColorFilter = SKColorFilter.CreateTable(null, mapR, mapG, mapB);
                    canvas.DrawBitmap(jerseyOne, rect, paint);
                }

				// Same solid recolouring as the first layer, using ColorTwo for the second layer.
				using (SKPaint paint = new SKPaint())
				{
					byte[] mapR = new byte[256];
					byte[] mapG = new byte[256];
					byte[] mapB = new byte[256];

					for (int i = 0; i < 256; i++)
					{
						mapR[i] = (byte)jersey.ColorTwo[0];
						mapG[i] = (byte)jersey.ColorTwo[1];
						mapB[i] = (byte)jersey.ColorTwo[2];
					}

					paint.ColorFilter = SKColorFilter.CreateTable(null, mapR, mapG, mapB);
					canvas.DrawBitmap(jerseyTwo, rect, paint);
				}

				// Same solid recolouring, using ColorThree for the third layer.
				using (SKPaint paint = new SKPaint())
				{
					byte[] mapR = new byte[256];
					byte[] mapG = new byte[256];
					byte[] mapB = new byte[256];

					for (int i = 0; i < 256; i++)
					{
						mapR[i] = (byte)jersey.ColorThree[0];
						mapG[i] = (byte)jersey.ColorThree[1];
						mapB[i] = (byte)jersey.ColorThree[2];
					}

					paint.ColorFilter = SKColorFilter.CreateTable(null, mapR, mapG, mapB);
					canvas.DrawBitmap(jerseyThree, rect, paint);
				}





				SKRect textBounds = new SKRect();
                // The name starts at 20 × density and shrinks by an unscaled 10 up to twice while
                // it is too wide. At density 3 the sizes tried are 60, 50 and 40. After the second
                // shrink it is drawn even if it still overflows.
                float textsize = 20 * usableScale;
                using (SKPaint paint = new SKPaint
                {
                    TextSize = textsize,
                    Typeface = typeface,
                    TextAlign = SKTextAlign.Center
                })
                {
                    paint.MeasureText(name, ref textBounds);
                    if (textBounds.Width >= rect.Width)
                    {
                        textsize -= 10;
                        paint.TextSize = textsize;
                        paint.MeasureText(name, ref textBounds);
                        if (textBounds.Width >= rect.Width)
                        {
                            textsize -= 10;
                            paint.TextSize = textsize;
                            paint.MeasureText(name, ref textBounds);
                        }
                    }

                    paint.Color = new SKColor((byte)jersey.NameColor[0], (byte)jersey.NameColor[1], (byte)jersey.NameColor[2]);
                    // Bounds.Top is negative, so subtracting it puts the top of the glyphs at 15%
                    // of the height. With a height of 200 and Top −30, the baseline is at 60 and
                    // the glyph top at 30.
                    canvas.DrawText(name, rect.Width * 0.5f, rect.Height * 0.15f - textBounds.Top, paint);
                }

                // The outline reuses the final textsize and textBounds so it lines up exactly with
                // the filled name.
                if (jersey.HasNameStroke)
                {
                    using (SKPaint paint = new SKPaint
                    {
                        TextSize = textsize,
                        Style = SKPaintStyle.Stroke,
                        Color = new SKColor((byte)jersey.NameStrokeColor[0], (byte)jersey.NameStrokeColor[1], (byte)jersey.NameStrokeColor[2]),
                        Typeface = typeface,
                        TextAlign = SKTextAlign.Center,
                        StrokeWidth = 1
                    })
                    {
                        canvas.DrawText(name, rect.Width * 0.5f, rect.Height * 0.15f - textBounds.Top, paint);
                    }
                }



				SKRect numberBounds = new SKRect();

                // The number is not shrunk to fit, unlike the name.
                float numberTextSize = 80 * usableScale;
                float numberAdjust = Device.Idiom == TargetIdiom.Tablet ? 0.475f : 0.475f;

                using (SKPaint paint = new SKPaint
                {
                    TextSize = numberTextSize,
                    Typeface = typeface
                })
                {
                    // The number is measured before TextAlign is set; alignment shifts horizontal
                    // placement but the vertical bounds used below are the same.
                    paint.MeasureText(number, ref numberBounds);

                    paint.TextAlign = SKTextAlign.Center;
                    paint.Color = new SKColor((byte)jersey.NumberColor[0], (byte)jersey.NumberColor[1], (byte)jersey.NumberColor[2]);
                    // Subtracting half of Top centres the digits near 47.5% of the height. With a
                    // height of 400 and Top −100, the baseline is at 240, so the glyphs span
                    // 140–240 and centre at 190.
                    canvas.DrawText(number, (rect.Width * 0.5f), (rect.Height * numberAdjust) - (numberBounds.Top / 2), paint);
                }

                if (jersey.HasNumberStroke)
                {
                    // A wider stroke than the name outline is drawn over the filled digits at the
                    // same position.
                    using (SKPaint paint = new SKPaint
                    {
                        TextSize = numberTextSize,
                        Style = SKPaintStyle.Stroke,
                        Color = new SKColor((byte)jersey.NumberStrokeColor[0], (byte)jersey.NumberStrokeColor[1], (byte)jersey.NumberStrokeColor[2]),
                        Typeface = typeface,
                        TextAlign = SKTextAlign.Center,
                        StrokeWidth = 4
                    })
                    {
                        canvas.DrawText(number, (rect.Width * 0.5f), (rect.Height * numberAdjust) - (numberBounds.Top / 2), paint);
                    }
                }
            };

            // Clearing first stops repeated Constructor calls from stacking duplicate tap
            // handlers. The lambdas read OnPress and OnLongPress when they fire, so assigning them
            // after construction still works.
            LayoutFactory.ClearPressAndLongPress(stk);
            LayoutFactory.SetLongPress(stk, () => OnLongPress?.Invoke());
            LayoutFactory.SetPress(stk, () => OnPress?.Invoke());

            // Removes any previous canvas so the tile holds exactly one.
            stk.Children.Clear();
            stk.Children.Add(skCanvasView);
        }

		private SKBitmap GetJerseyElement(Assembly assembly, string path)
		{
			SKBitmap bitmap;
			// The resource stream is disposed once decoding finishes, and the returned bitmap is
			// kept by the paint handler.
			using (Stream resourceStream = GetResourceFromAssembly(assembly, path))
			{
				bitmap = SKBitmap.Decode(resourceStream);
			}
			return bitmap;
		}

		private Stream GetResourceFromAssembly(Assembly assembly, string path)
		{
			return assembly.GetManifestResourceStream(path);
		}

		/// <summary>
		/// Controller A behaves exactly like a tap on the tile.
		/// </summary>
		public void GCButtonA()
        {
            OnPress?.Invoke();
        }

        public void GCOnSelect()
        {
            // Selected tiles are marked only by switching the border to the main text colour, and
            // unselected ones return to the separator colour that Constructor sets.
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect()
        {
            frame.BorderColor = Controller.Theme.SeparatorColor;
        }
    }
}
