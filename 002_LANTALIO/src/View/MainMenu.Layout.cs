/*
 * Builds the main menu page's view tree in code: a hidden announcement image, then a landscape and
 * a portrait grid, all stacked with no spacing inside a scroll view that becomes the page content.
 * Each orientation grid layers a background image behind both a tablet and a phone layout of empty
 * cells, and only the portrait grid starts visible. The static helpers compose each layout:
 * CreateMenuGrid sizes the rows and columns through AlternatingLength, CreateCellRow puts a gap
 * between two cells, and AddCells puts cells on even/even slots and black separators on all other
 * slots.
 */
namespace LANTALIO.View;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Control;

public partial class MainMenu : ContentPage, IGameControllerArray
{
    private ScrollView sv;
    private StackLayout svstk;
    private StackLayout anoucementStack;
    private Image imgAnnoucement;

    /// <summary>
    /// Landscape tree: gridHorizontal holds gridHorizontalTablet, which has three two-cell rows,
    /// and gridHorizontalPhone, a 3 by 7 grid with eight cells.
    /// </summary>
    private Grid gridHorizontal;
    private Grid gridHorizontalTablet;
    private Grid rowOne;
    private StackLayout rowOneOne;
    private StackLayout rowOneTwo;
    private Grid rowTwo;
    private StackLayout rowTwoOne;
    private StackLayout rowTwoTwo;
    private Grid rowThree;
    private StackLayout rowThreeOne;
    private StackLayout rowThreeTwo;
    private Grid gridHorizontalPhone;
    private StackLayout rowOneOnePhone;
    private StackLayout rowOneTwoPhone;
    private StackLayout rowOneThreePhone;
    private StackLayout rowOneFourPhone;
    private StackLayout rowTwoOnePhone;
    private StackLayout rowTwoTwoPhone;
    private StackLayout rowTwoThreePhone;
    private StackLayout rowTwoFourPhone;

    /// <summary>
    /// Portrait tree: gridVertical holds gridVerticalTablet, which has four two-cell rows, and
    /// gridVerticalPhone, a 7 by 3 grid with eight cells.
    /// </summary>
    private Grid gridVertical;
    private Grid gridVerticalTablet;
    private Grid rowOneVert;
    private StackLayout rowOneOneVert;
    private StackLayout rowOneTwoVert;
    private Grid rowTwoVert;
    private StackLayout rowTwoOneVert;
    private StackLayout rowTwoTwoVert;
    private Grid rowThreeVert;
    private StackLayout rowThreeOneVert;
    private StackLayout rowThreeTwoVert;
    private Grid rowFourVert;
    private StackLayout rowFourOneVert;
    private StackLayout rowFourTwoVert;
    private Grid gridVerticalPhone;
    private StackLayout rowOneOnePhoneVert;
    private StackLayout rowOneTwoPhoneVert;
    private StackLayout rowTwoOnePhoneVert;
    private StackLayout rowTwoTwoPhoneVert;
    private StackLayout rowThreeOnePhoneVert;
    private StackLayout rowThreeTwoPhoneVert;
    private StackLayout rowFourOnePhoneVert;
    private StackLayout rowFourTwoPhoneVert;

    public MainMenu() {
        InitializeComponent();
        return;
    }

    /// <summary>
    /// Each cell is created before the row or grid that takes it, because AddCells places the
    /// instances it is given. The cell count must match the even/even slots, e.g. 3 rows by 7
    /// columns gives 2 × 4 = 8 cells.
    /// </summary>
    private void InitializeComponent() {
        imgAnnoucement = new Image {
            Aspect = Aspect.AspectFit
        };
        anoucementStack = new StackLayout {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            IsVisible = false
        };
        anoucementStack.Children.Add(imgAnnoucement);

        // Landscape, tablet
        rowOneOne = CreateCell();
        rowOneTwo = CreateCell();
        rowOne = CreateCellRow(rowOneOne, rowOneTwo);
        rowTwoOne = CreateCell();
        rowTwoTwo = CreateCell();
        rowTwo = CreateCellRow(rowTwoOne, rowTwoTwo);
        rowThreeOne = CreateCell();
        rowThreeTwo = CreateCell();
        rowThree = CreateCellRow(rowThreeOne, rowThreeTwo);
        gridHorizontalTablet = CreateMenuGrid(5, 1);
        AddCells(gridHorizontalTablet, 5, 1, rowOne, rowTwo, rowThree);

        // Landscape, phone
        rowOneOnePhone = CreateCell();
        rowOneTwoPhone = CreateCell();
        rowOneThreePhone = CreateCell();
        rowOneFourPhone = CreateCell();
        rowTwoOnePhone = CreateCell();
        rowTwoTwoPhone = CreateCell();
        rowTwoThreePhone = CreateCell();
        rowTwoFourPhone = CreateCell();
        gridHorizontalPhone = CreateMenuGrid(3, 7);
        AddCells(gridHorizontalPhone, 3, 7,
            rowOneOnePhone, rowOneTwoPhone, rowOneThreePhone, rowOneFourPhone,
            rowTwoOnePhone, rowTwoTwoPhone, rowTwoThreePhone, rowTwoFourPhone);

        gridHorizontal = CreateOrientationGrid(false, "menu_tablet_horizontal.jpg", gridHorizontalTablet, gridHorizontalPhone);

        // Portrait, tablet
        rowOneOneVert = CreateCell();
        rowOneTwoVert = CreateCell();
        rowOneVert = CreateCellRow(rowOneOneVert, rowOneTwoVert);
        rowTwoOneVert = CreateCell();
        rowTwoTwoVert = CreateCell();
        rowTwoVert = CreateCellRow(rowTwoOneVert, rowTwoTwoVert);
        rowThreeOneVert = CreateCell();
        rowThreeTwoVert = CreateCell();
        rowThreeVert = CreateCellRow(rowThreeOneVert, rowThreeTwoVert);
        rowFourOneVert = CreateCell();
        rowFourTwoVert = CreateCell();
        rowFourVert = CreateCellRow(rowFourOneVert, rowFourTwoVert);
        gridVerticalTablet = CreateMenuGrid(7, 1);
        AddCells(gridVerticalTablet, 7, 1, rowOneVert, rowTwoVert, rowThreeVert, rowFourVert);

        // Portrait, phone
        rowOneOnePhoneVert = CreateCell();
        rowOneTwoPhoneVert = CreateCell();
        rowTwoOnePhoneVert = CreateCell();
        rowTwoTwoPhoneVert = CreateCell();
        rowThreeOnePhoneVert = CreateCell();
        rowThreeTwoPhoneVert = CreateCell();
        rowFourOnePhoneVert = CreateCell();
        rowFourTwoPhoneVert = CreateCell();
        gridVerticalPhone = CreateMenuGrid(7, 3);
        AddCells(gridVerticalPhone, 7, 3,
            rowOneOnePhoneVert, rowOneTwoPhoneVert,
            rowTwoOnePhoneVert, rowTwoTwoPhoneVert,
            rowThreeOnePhoneVert, rowThreeTwoPhoneVert,
            rowFourOnePhoneVert, rowFourTwoPhoneVert);

        gridVertical = CreateOrientationGrid(true, "menu_tablet_vertical.jpg", gridVerticalTablet, gridVerticalPhone);

        svstk = new StackLayout {
            Orientation = StackOrientation.Vertical,
            Margin = new Thickness(0),
            Spacing = 0,
            Padding = new Thickness(0)
        };
        svstk.Children.Add(anoucementStack);
        svstk.Children.Add(gridHorizontal);
        svstk.Children.Add(gridVertical);

        sv = new ScrollView {
            Content = svstk
        };
        Content = sv;
    }

    /// <summary>
    /// The grid has no definitions, so both children share its single cell. The background, added
    /// first, sits beneath the content stack, which holds every given layout one under another.
    /// </summary>
    private static Grid CreateOrientationGrid(bool isVisible, string backgroundImage, params Layout[] layouts) {
        var grid = new Grid {
            IsVisible = isVisible,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };

        var background = new StackLayout {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        background.Children.Add(new Image {
            Source = backgroundImage,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Aspect = Aspect.AspectFill
        });
        grid.Children.Add(background);

        var content = new StackLayout {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Vertical
        };
        foreach (var layout in layouts) {
            content.Children.Add(layout);
        }
        grid.Children.Add(content);

        return grid;
    }

    private static Grid CreateMenuGrid(int rowCount, int columnCount) {
        var grid = new Grid {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowSpacing = 0,
            ColumnSpacing = 0
        };
        // Rows alternate star and 10-unit heights, e.g. 5 rows give star, 10, star, 10, star. The
        // 10-unit rows hold separators.
        for (int row = 0; row < rowCount; row++) {
            grid.RowDefinitions.Add(new RowDefinition { Height = AlternatingLength(row) });
        }
        // With one column, no definitions are added and the grid keeps its single default column.
        if (columnCount > 1) {
            for (int column = 0; column < columnCount; column++) {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = AlternatingLength(column) });
            }
        }
        return grid;
    }

    private static Grid CreateCellRow(StackLayout left, StackLayout right) {
        var grid = new Grid {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ColumnSpacing = 0
        };
        // Columns are star, 10, star, and the single implicit row puts left in column 0, a
        // separator in column 1 and right in column 2.
        for (int column = 0; column < 3; column++) {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = AlternatingLength(column) });
        }
        AddCells(grid, 1, 3, left, right);
        return grid;
    }

    // Cells go where both row and column are even; every other slot gets a black separator.
    private static void AddCells(Grid grid, int rowCount, int columnCount, params Layout[] cells) {
        // next walks cells in row-major order. Fewer cells than ceil(rows/2) × ceil(cols/2) makes
        // cells[next++] throw IndexOutOfRangeException, and extra cells are never added.
        int next = 0;
        for (int row = 0; row < rowCount; row++) {
            for (int column = 0; column < columnCount; column++) {
                // For 5 rows by 1 column, rows 0, 2 and 4 get the three cells, and rows 1 and 3
                // get separators.
                if (row % 2 == 0 && column % 2 == 0) {
                    var cell = cells[next++];
                    Grid.SetRow(cell, row);
                    Grid.SetColumn(cell, column);
                    grid.Children.Add(cell);
                } else {
                    grid.Children.Add(CreateSeparator(row, column));
                }
            }
        }
    }

    private static StackLayout CreateCell() {
        return new StackLayout {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal,
            Spacing = 0
        };
    }

    /// <summary>
    /// Unlike cells, a separator gets its row and column here, before AddCells adds it. Its black
    /// background fills the 10-unit gap, since grid spacing is 0.
    /// </summary>
    private static StackLayout CreateSeparator(int row, int column) {
        var separator = new StackLayout {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Color.Black
        };
        Grid.SetRow(separator, row);
        Grid.SetColumn(separator, column);
        return separator;
    }

    private static GridLength AlternatingLength(int index) {
        // Even indexes share leftover space equally, and odd ones are fixed at 10
        // device-independent units.
        return index % 2 == 0 ? new GridLength(1, GridUnitType.Star) : new GridLength(10);
    }
}
