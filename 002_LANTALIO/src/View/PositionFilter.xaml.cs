using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
    /// <summary>
    /// Position filter of the league trade block. The badges belong to the caller, which reads
    /// their Active state; this page only switches them. Badge order is ALL, LW, C, RW, D, G:
    /// ALL and G stand alone, the four skater positions combine.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PositionFilter : HLMPage
    {
        private List<Badge> Positions { get; set; }

        public PositionFilter(List<Badge> positions) : base(false)
        {
            Positions = positions;

            InitializeComponent();
            Render();

            // The badges may come from an earlier filter page, so their old touches are dropped
            // and they are moved here.
            int[] skaters = new int[] { 1, 2, 3, 4 };
            for (int i = 0; i < Positions.Count; i++)
            {
                int index = i;
                Badge badge = Positions[i];
                badge.ClearTouch();
                badge.AddTouch(() =>
                {
                    int[] keep = skaters.Contains(index) ? skaters : new int[] { index };
                    for (int j = 0; j < Positions.Count; j++)
                    {
                        if (!keep.Contains(j)) Positions[j].SetInactive();
                    }
                });
                (badge.Parent as Layout<Xamarin.Forms.View>)?.Children.Remove(badge);
                stkBadges.Children.Add(badge);
            }

            GameControllerArray.AddRow(Positions.Cast<IGameController>().ToList());
            GameControllerArray.AddRow(new List<IGameController>() { btnClear, btnApply });
            GameControllerArray.SetActive(0, 0);
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ContentColor;
            lblPosition.TextColor = Theme.LightTextColor;
            btnApply.BackgroundColor = Theme.HLMRed;
            btnApply.TextColor = Color.White;
            btnClear.BackgroundColor = Theme.HLMRed;
            btnClear.TextColor = Color.White;
        }

        public override void SetText()
        {
            Title = "Filter";
            Controller.SetTitle(Title);
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
            btnApply.OnClick = () => Controller.Pop();
            btnClear.OnClick = () =>
            {
                for (int j = 0; j < Positions.Count; j++) Positions[j].SetActive(j == 0);
            };
        }

        public override void SetToolbar()
        {
        }
    }
}
