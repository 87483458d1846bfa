using FFImageLoading;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;

namespace LANTALIO.View {
	public partial class ContractCard : HLMPage {
		// The views InitializeComponent below builds and assigns.
		private Badge badgeDiscipline;
		private Badge badgeInjury;
		private Badge badgeInternational;
		private Badge badgePlayoffs;
		private Badge badgePotential;
		private Badge badgeSeason;
		private CustomButton btnAdjust;
		private CustomButton btnSalaryMinus;
		private CustomButton btnSalaryPlus;
		private CustomButton btnSendOffer;
		private CustomButton btnYearMinus;
		private CustomButton btnYearPlus;
		private CircularProgressBar Defense;
		private Frame frameContract;
		private Frame frameInfo;
		private Frame frameRating;
		private Frame frameStats;
		/// <summary>
		/// The top row splits its width 1:1:1:2:5. The black stripe fills column 1 and the white
		/// stripe column 2, each a tenth of the width. Columns 0, 3 and 4 stay empty.
		/// </summary>
		private Grid gridTopRow;
		private Image imgCountry;
		private Image imgFace;
		private Label lblCapSpace;
		private Label lblContract;
		private Label lblContractAsk;
		private Label lblContractOffers;
		private Label lblDescription;
		private Label lblDisciplineDesc;
		private Label lblHeightWeight;
		private Label lblInjuryDesc;
		private Label lblName;
		private Label lblOffer;
		private Label lblPotentialDesc;
		private Label lblRating;
		private CustomLabel lblSalary;
		private Label lblStatsHeader;
		/// <summary>
		/// Sits in row 1 of the offer grid, 40 units high, between the year minus and plus buttons.
		/// </summary>
		private CustomLabel lblYear;
		private CircularProgressBar Offense;
		private CircularProgressBar Overall;
		private StackLayout sep;
		private StackLayout stkRow;
		private StackLayout stkSalarySelection;
		private StackLayout stkStats;
		private StackLayout stkStatsHeader;
		private StackLayout stkTop;
		private ScrollView sv;
		private StackLayout xLayout;


		//*******************************************************************************
		//*******************************************************************************
		private void InitializeComponent() {
			// Top area: coloured stripes with the player's face on top
			stkRow = new StackLayout { BackgroundColor = Color.Black, HeightRequest = 200 };
			Grid.SetColumn(stkRow, 1);
			Grid.SetRow(stkRow, 0);

			var stkWhite = new StackLayout { BackgroundColor = Color.White, HeightRequest = 200 };
			Grid.SetColumn(stkWhite, 2);
			Grid.SetRow(stkWhite, 0);

			gridTopRow = new Grid {
				ColumnSpacing = 0,
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
				},
				RowDefinitions = {
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
				},
				Children = { stkRow, stkWhite }
			};
			Grid.SetColumn(gridTopRow, 0);
			Grid.SetRow(gridTopRow, 0);

			imgFace = new Image {
				Source = "blankface.png",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			Grid.SetColumn(imgFace, 0);
			Grid.SetRow(imgFace, 0);

			stkTop = new StackLayout {
				Orientation = StackOrientation.Vertical,
				HeightRequest = 200,
				Spacing = 0,
				Children = {
					new Grid { Children = { gridTopRow, imgFace } }
				}
			};

			// Player info
			lblName = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, TextColor = Color.Black };
			imgCountry = new Image { Source = "", HeightRequest = 30, WidthRequest = 30, Aspect = Aspect.AspectFit };
			lblDescription = new Label { FontSize = 13, TextColor = Color.Gray };
			lblHeightWeight = new Label { FontSize = 13, Margin = new Thickness(0, 0, 0, 10), TextColor = Color.Gray };
			lblContract = new Label { FontSize = 13, TextColor = Color.Gray };
			sep = new StackLayout { HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(0, 5, 0, 5) };

			badgePotential = new Badge { HorizontalOptions = LayoutOptions.CenterAndExpand };
			lblPotentialDesc = new Label {
				Text = "Potential",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			};
			badgeInjury = new Badge { HorizontalOptions = LayoutOptions.CenterAndExpand };
			lblInjuryDesc = new Label {
				Text = "Injury Resistance",
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			};
			badgeDiscipline = new Badge { HorizontalOptions = LayoutOptions.CenterAndExpand };
			lblDisciplineDesc = new Label {
				Text = "Discipline",
				FontSize = 11,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			};

			frameInfo = new Frame {
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				HasShadow = false,
				CornerRadius = 10f,
				Content = new StackLayout {
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(10),
					Spacing = 0,
					Children = {
						new StackLayout {
							Orientation = StackOrientation.Horizontal,
							Children = { lblName, imgCountry }
						},
						lblDescription,
						lblHeightWeight,
						lblContract,
						sep,
						new StackLayout {
							Orientation = StackOrientation.Horizontal,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Children = {
								new StackLayout {
									Orientation = StackOrientation.Vertical,
									HorizontalOptions = LayoutOptions.FillAndExpand,
									Children = { badgePotential, lblPotentialDesc }
								},
								new StackLayout {
									Orientation = StackOrientation.Vertical,
									HorizontalOptions = LayoutOptions.FillAndExpand,
									Children = { badgeInjury, lblInjuryDesc }
								},
								new StackLayout {
									Orientation = StackOrientation.Vertical,
									HorizontalOptions = LayoutOptions.FillAndExpand,
									Children = { badgeDiscipline, lblDisciplineDesc }
								}
							}
						}
					}
				}
			};

			// Rating
			lblRating = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, TextColor = Color.Black, Text = "Rating" };
			Overall = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
			Overall.SetValue(CircularProgressBar.TextProperty, "OVR");
			Offense = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
			Offense.SetValue(CircularProgressBar.TextProperty, "OFF");
			Defense = new CircularProgressBar { HorizontalOptions = LayoutOptions.CenterAndExpand };
			Defense.SetValue(CircularProgressBar.TextProperty, "DEF");

			frameRating = new Frame {
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				HasShadow = false,
				CornerRadius = 10f,
				Content = new StackLayout {
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(10),
					Children = {
						lblRating,
						new StackLayout {
							Orientation = StackOrientation.Horizontal,
							Children = { Overall, Offense, Defense }
						}
					}
				}
			};

			var ad = new AdRenderer { Padding = new Thickness(-15) };

			// Contract offer
			lblOffer = new Label { FontAttributes = FontAttributes.Bold, FontSize = 22, Text = "Contract Offer" };
			lblContractAsk = new Label { FontAttributes = FontAttributes.Bold, FontSize = 13, TextColor = Color.Gray };
			lblCapSpace = new Label { FontSize = 13, TextColor = Color.Gray };
			lblContractOffers = new Label { FontSize = 13, TextColor = Color.Gray };

			btnAdjust = new CustomButton { VerticalOptions = LayoutOptions.Center };
			Grid.SetRow(btnAdjust, 0);
			Grid.SetColumn(btnAdjust, 1);

			btnYearMinus = new CustomButton { HorizontalOptions = LayoutOptions.End, WidthRequest = 40 };
			Grid.SetRow(btnYearMinus, 1);
			Grid.SetColumn(btnYearMinus, 0);

			lblYear = new CustomLabel {
				FontSize = 13,
				TextColor = Color.Gray,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				MinimumWidthRequest = 300
			};
			Grid.SetRow(lblYear, 1);
			Grid.SetColumn(lblYear, 1);

			btnYearPlus = new CustomButton { HorizontalOptions = LayoutOptions.Start, WidthRequest = 40 };
			Grid.SetRow(btnYearPlus, 1);
			Grid.SetColumn(btnYearPlus, 2);

			btnSalaryMinus = new CustomButton { HorizontalOptions = LayoutOptions.End, WidthRequest = 40 };
			Grid.SetRow(btnSalaryMinus, 3);
			Grid.SetColumn(btnSalaryMinus, 0);

			lblSalary = new CustomLabel {
				FontSize = 13,
				TextColor = Color.Gray,
				VerticalTextAlignment = TextAlignment.Center,
				MinimumWidthRequest = 300
			};

			stkSalarySelection = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Children = {
					lblSalary,
					new StackLayout { HeightRequest = 1, BackgroundColor = Color.LightGray }
				}
			};
			Grid.SetRow(stkSalarySelection, 3);
			Grid.SetColumn(stkSalarySelection, 1);

			btnSalaryPlus = new CustomButton { HorizontalOptions = LayoutOptions.Start, WidthRequest = 40 };
			Grid.SetRow(btnSalaryPlus, 3);
			Grid.SetColumn(btnSalaryPlus, 2);

			var gridOffer = new Grid {
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
					new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
				},
				RowDefinitions = {
					new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(40) },
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength(40) },
					new RowDefinition { Height = new GridLength(3, GridUnitType.Star) }
				},
				Children = { btnAdjust, btnYearMinus, lblYear, btnYearPlus, btnSalaryMinus, stkSalarySelection, btnSalaryPlus }
			};

			frameContract = new Frame {
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				HasShadow = false,
				CornerRadius = 10f,
				Content = new StackLayout {
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(10),
					Spacing = 0,
					Children = {
						lblOffer,
						lblContractAsk,
						lblCapSpace,
						lblContractOffers,
						new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, Margin = new Thickness(0, 10, 0, 10) },
						gridOffer
					}
				}
			};

			// Stats
			lblStatsHeader = new Label {
				FontAttributes = FontAttributes.Bold,
				FontSize = 22,
				TextColor = Color.White,
				Text = "Stats",
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			badgeSeason = new Badge { VerticalOptions = LayoutOptions.CenterAndExpand };
			badgeSeason.SetValue(Badge.TextProperty, "Season");
			badgePlayoffs = new Badge { VerticalOptions = LayoutOptions.CenterAndExpand };
			badgePlayoffs.SetValue(Badge.TextProperty, "Playoffs");
			badgeInternational = new Badge { VerticalOptions = LayoutOptions.CenterAndExpand };
			badgeInternational.SetValue(Badge.TextProperty, "International");

			stkStatsHeader = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(5, 5, 5, 5),
				Children = { lblStatsHeader, badgeSeason, badgePlayoffs, badgeInternational }
			};
			stkStats = new StackLayout();

			frameStats = new Frame {
				HasShadow = false,
				CornerRadius = 0f,
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				IsVisible = true,
				Content = new StackLayout {
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(0),
					Margin = new Thickness(0),
					Spacing = 0,
					Children = { stkStatsHeader, stkStats }
				}
			};

			// Page
			sv = new ScrollView {
				Content = new StackLayout {
					Orientation = StackOrientation.Vertical,
					Spacing = 0,
					Children = {
						stkTop,
						new StackLayout {
							Orientation = StackOrientation.Vertical,
							Padding = new Thickness(15),
							Spacing = 20,
							Children = { frameInfo, frameRating, ad, frameContract, frameStats, new Block() }
						}
					}
				}
			};

			btnSendOffer = new CustomButton { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };

			xLayout = new StackLayout {
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				Children = { sv, btnSendOffer }
			};

			Content = xLayout;
		}
	}
}
