/*
 * Builds the main page for a wide tablet screen as one Xamarin.Forms grid that can be rebuilt in
 * two arrangements. In the source view, a drawing canvas and a perceived-position area fill a
 * fixed-width right column beside the graph and microphone controls. In the graph view, the graph
 * fills the right side and the microphone controls stack in a narrow left column.
 * BuildSourceViewGrid and BuildGraphViewGrid set _isSourceView, and the Create, Fill and Populate
 * methods read it to choose matching rows, columns and cells, so a Build call has to come first.
 * The flyout menu's source and graph events drive these rebuilds, and every size comes from
 * _gridRowHeight or from sample text measured at _baseFontSize.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using Uniforms.Misc;
using System.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace MARRS
{
    /// <summary>
    /// Supplies wide-tablet overrides of the layout hooks declared by MainPageComponents. The
    /// inherited controls (labels, pickers, sliders, buttons and grids) are moved between cells on
    /// each rebuild; only the framing grid and the small per-row grids are created anew in these
    /// methods.
    /// </summary>
    public class MainPageTabletWide : MainPageComponents
    {
		/// <summary>
		/// Height of the main grid's first row, set again by each Build method: 1.35 row heights in
		/// source view and 1.5 in graph view. It also sets the framing grid's side column widths at
		/// 1.7 and 0.5 times its value.
		/// </summary>
		double _topPanelHeight;
		/// <summary>
		/// Fixed width of the right-hand column in source view, computed from the screen height in
		/// BuildSourceViewGrid.
		/// </summary>
		double _sourceViewWidth;

		/// <summary>
		/// Screen metrics passed to the constructor. The Build methods divide _heightMain by
		/// _densityMain before combining it with row heights, but the 2000 threshold in
		/// BuildSourceViewGrid tests the undivided _heightMain.
		/// </summary>
		protected double _widthMain;
		protected double _heightMain;
		protected double _densityMain;

		/// <summary>
		/// Stores the screen metrics, sizes the fonts, builds the source view as the starting
		/// layout, subscribes both flyout handlers and then installs _mainLayoutGrid as the page
		/// content.
		/// </summary>
		public MainPageTabletWide(double width, double height, double density)
		{
			_widthMain = width;
			_heightMain = height;
			_densityMain = density;

			// This has to run before any grid is built, because every Build and Create method
			// sizes its rows from the _gridRowHeight value set here.
			SetBaseFontSize();

			// Created only once. The Build methods clear and refill its rows, columns and
			// children, so this same instance remains the page content across every view switch.
			_mainLayoutGrid = new Grid
			{
				RowSpacing = 2,
				ColumnSpacing = 2,
			};

			BuildSourceViewGrid();

			// BuildSourceViewGrid ends by hiding graphControlGrid, so it is shown again here once
			// the build has returned. The source handler below does the same.
			graphControlGrid.IsVisible = true;
			graphControlGrid.BackgroundColor = AppColors.baseColor;
			graphView.IsVisible = true;

			// Switches to source view. It closes the flyout, rebuilds the main grid, shows and
			// repaints the canvas, and shows the graph strip and panelGrid. It then rebuilds the
			// microphone and graph control grids for the source layout.
			_flyoutMenu.OnSourceClick += (s, e) =>
			{
				IsFlyoutMenuVisible(false);

				BuildSourceViewGrid();

				canvasView.IsVisible = true;
				// Asks SkiaSharp to repaint the canvas now that it has been re-added to the
				// rebuilt grid.
				canvasView.InvalidateSurface();

				graphControlGrid.IsVisible = true;
				graphControlGrid.BackgroundColor = AppColors.baseColor;

				panelGrid.IsVisible = true;

				// In manual mode, the speaker-angle label and picker return to the first two cells
				// of the perceived-position panel. The graph view places these same two controls
				// in graphControlGrid (see PopulateGraphConfigGrid).
				if (!_isAuto)
				{
					perceivedViewPanelGrid.Children.Add(_lsAngleLabel, 0, 0);
					perceivedViewPanelGrid.Children.Add(_lsAnglePicker, 1, 0);
				}

				// Order matters: CreateMicConfigGrid clears the mic grids and sets their rows and
				// columns for the current view, and the fill for the mode then places children into
				// those cells. BuildSourceViewGrid must run first because it sets _isSourceView,
				// which both of these read.
				CreateMicConfigGrid();
				CreateGraphControlGrid();
				FillMicLayout();
			};


			// Switches to graph view. Auto mode is switched off first. Below, the graph view is
			// always filled with FillManualLayout, and the panel columns 3 to 5 that
			// FillAutoLayout uses exist only in the source-view panel.
			_flyoutMenu.OnGraphClick += (s, e) =>
			{
				if (_isAuto)
				{
					_isAutoModeSwitch.IsToggled = false;
				}

				IsFlyoutMenuVisible(false);

				BuildGraphViewGrid();

				// canvasView is not a child of the graph-view grid. Hiding it keeps it hidden
				// until the source handler shows it again.
				canvasView.IsVisible = false;

				// In graph view the strip sits inside the top bar's framing grid, over _topPanel,
				// and is drawn transparent there. In source view it has its own row and uses
				// baseColor.
				graphControlGrid.BackgroundColor = Color.Transparent;

				graphView.InvalidateSurface();

				// panelGrid shares framing-grid cell (1,1) with graphControlGrid in this view, so
				// hiding it leaves only the graph controls visible in that cell.
				panelGrid.IsVisible = false;

				graphControlGrid.IsVisible = true;

				// The same order rule applies as in the source handler. BuildGraphViewGrid has
				// already set _isSourceView to false, so these calls create the 18-row mic grid,
				// the 4-column panel and the 11-column graph strip that FillManualLayout's graph
				// branch fills.
				CreateMicConfigGrid();
				CreateGraphControlGrid();
				FillManualLayout();
			};

			// Applies _baseFontSize, computed in SetBaseFontSize, to the flyout menu before the
			// grid is set as the page content.
			_flyoutMenu.ChangeFontSize(_baseFontSize);

			UpdateUIFontSizes();
			// Build the page.
			this.Content = _mainLayoutGrid;
		}

		/// <summary>
		/// Takes the platform's Medium Label size minus 3 as the base font. It then sets the row
		/// height to 1.7 times the height of the sample "test", measured within a 200-unit width.
		/// For example, a Medium size of 17 gives a base of 14; if the sample then measures 16
		/// high, _gridRowHeight becomes 27.2.
		/// </summary>
		protected override void SetBaseFontSize()
		{
			_baseFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

			_baseFontSize -= 3;
			var heightSample = TextUtils.GetTextSize("test", 200, _baseFontSize);
			_gridRowHeight = heightSample.Height * 1.7;
		}


		/// <summary>
		/// Builds the source view with eight rows and three columns. Row 0 is the top bar, row 1
		/// the graph strip, rows 2 and 3 share the star space for the graph, row 4 holds the mic
		/// panel, and rows 5 to 7 hold mic controls on the left. On the right are the canvas and
		/// the perceived-position panel and grid. It sets _isSourceView first, because the Create
		/// and Fill methods called afterwards branch on it.
		/// </summary>
		protected override void BuildSourceViewGrid()
		{
			_isSourceView = true;

			_topPanelHeight = _gridRowHeight * 1.35;
			// The right column width is the height in layout units minus the top bar and seven row
			// heights. For example, with _heightMain 1600, density 2 and row height 30: 800 − 40.5
			// − 210 = 549.5. Since 1600 is not above 2000, 10 is added below, giving 559.5.
			_sourceViewWidth = (_heightMain / _densityMain) - _topPanelHeight - (_gridRowHeight * 7);

			if (_heightMain > 2000)
				_sourceViewWidth -= 12;
			else
				_sourceViewWidth += 10;

			// Everything is detached here, and only what the statements below add returns. A view
			// left out disappears from the page until another build adds it back.
			_mainLayoutGrid.RowDefinitions.Clear();
			_mainLayoutGrid.ColumnDefinitions.Clear();
			_mainLayoutGrid.Children.Clear();

			//row order
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_topPanelHeight) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });
			// Rows 2 and 3 are the only star rows, so they take all height left after the fixed
			// rows and split it equally. graphView spans both of them.
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight * 1.5) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //perceivedViewPanelGrid
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight * 3.5) }); //perceivedViewGrid

			//col order
			_mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			_mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			// The third column is fixed to _sourceViewWidth, and the two star columns share the
			// remaining width equally.
			_mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_sourceViewWidth) });

			_mainLayoutGrid.Children.Add(_topPanel, 0, 0);
			_mainLayoutGrid.Children.Add(perceivedViewPanelGrid, 2, 6);
			_mainLayoutGrid.Children.Add(perceivedViewGrid, 2, 7);

			// The canvas occupies column 2, rows 1 to 5 (span set below), and ends just above the
			// perceived panel in row 6.
			_mainLayoutGrid.Children.Add(canvasView, 2, 1); //visualization grid
			_mainLayoutGrid.Children.Add(micConfigPanelGrid, 0, 4);
			// micConfigGrid starts at row 5 and spans rows 5 to 7 across both left columns,
			// running alongside the perceived-position rows in column 2.
			_mainLayoutGrid.Children.Add(micConfigGrid, 0, 5);

			_mainLayoutGrid.Children.Add(graphControlGrid, 0, 1);
			_mainLayoutGrid.Children.Add(graphView, 0, 2);
			//colspan row span

			Grid.SetColumnSpan(_topPanel, 3);
			Grid.SetRowSpan(canvasView, 5);
			Grid.SetRowSpan(micConfigGrid, 3);
			Grid.SetRowSpan(graphView, 2);

			Grid.SetColumnSpan(micConfigPanelGrid, 2);
			Grid.SetColumnSpan(micConfigGrid, 2);
			Grid.SetColumnSpan(graphControlGrid, 2);
			Grid.SetColumnSpan(graphView, 2);

			// A new framing grid is built on each call and overlays row 0 across all three
			// columns. Its star-fixed-star rows centre panelGrid vertically at one row height
			// between the wide left button column and the narrow right column.
			var framingGrid = new Grid
			{
				RowSpacing = 0.0,
				ColumnSpacing = 0.0,
			};

			framingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			framingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });
			framingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			framingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 1.7) });
			framingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			framingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 0.5) });

			framingGrid.Children.Add(_hamburgerButton, 0, 0);
			// The hamburger and close buttons share one cell spanning all three framing rows, so
			// they overlap.
			framingGrid.Children.Add(_closeButton, 0, 0);
			framingGrid.Children.Add(panelGrid, 1, 1);

			// The caller shows the strip again after this returns; both the constructor and the
			// source handler set IsVisible to true.
			graphControlGrid.IsVisible = false;
			



			Grid.SetRowSpan(_hamburgerButton, 3);
			Grid.SetRowSpan(_closeButton, 3);

			_mainLayoutGrid.Children.Add(framingGrid, 0, 0);
			Grid.SetColumnSpan(framingGrid, 3);

			// The overlay and the flyout are added last, so they come after the other children and
			// are drawn above them. The overlay covers rows 0 to 4 across all columns, and the
			// flyout covers rows 1 and 2 of column 0.
			_mainLayoutGrid.Children.Add(_overlay, 0, 0);
			Grid.SetRowSpan(_overlay, 5);
			Grid.SetColumnSpan(_overlay, 3);


			_mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1);
			Grid.SetRowSpan(_flyoutMenu, 2);
		}

		/// <summary>
		/// Builds the graph view with six rows and three columns. The two left columns are sized
		/// from the measured width of "**Spacing**" rather than from the screen, and the star
		/// column on the right holds the graph. For example, a measured width of 80 gives left
		/// columns of 320 and 40 units. It clears _isSourceView so that the Create and Fill methods
		/// called afterwards take their graph-view branches.
		/// </summary>
		protected override void BuildGraphViewGrid()
		{
			_isSourceView = false;

			double testWidth = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize).Width;
			// The top bar is 1.5 row heights tall in this view, which also widens the framing
			// grid's button columns compared with the source view.
			_topPanelHeight = _gridRowHeight * 1.5;
			_sourceViewWidth = (_heightMain / _densityMain) - _topPanelHeight;


			_mainLayoutGrid.RowDefinitions.Clear();
			_mainLayoutGrid.ColumnDefinitions.Clear();
			_mainLayoutGrid.Children.Clear();

			var framingGrid = new Grid
			{
				RowSpacing = 0.0,
				ColumnSpacing = 0.0,
			};

			framingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			framingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });
			framingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			framingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 1.7) });
			framingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			framingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 0.5) });

			framingGrid.Children.Add(_hamburgerButton, 0, 0);
			framingGrid.Children.Add(_closeButton, 0, 0);
			framingGrid.Children.Add(panelGrid, 1, 1);
			// graphControlGrid shares framing cell (1,1) with panelGrid and so appears inside the
			// top bar. The graph handler hides panelGrid and shows the strip after this returns.
			framingGrid.Children.Add(graphControlGrid, 1, 1);
			graphControlGrid.IsVisible = false;
			Grid.SetRowSpan(_hamburgerButton, 3);
			Grid.SetRowSpan(_closeButton, 3);

			//row order
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_topPanelHeight) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });
			// The last row is six row heights tall. micConfigGrid spans rows 2 to 5, which take in
			// both star rows, the one-row-high row and this tall row.
			_mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight * 6) });

			//col order
			_mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidth * 4) });
			_mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidth * 0.5) });
			_mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); 
				
			_mainLayoutGrid.Children.Add(_topPanel, 0, 0);
			_mainLayoutGrid.Children.Add(micConfigPanelGrid, 0, 1);
			_mainLayoutGrid.Children.Add(micConfigGrid, 0, 2);
			// The graph takes column 2, rows 1 to 5. canvasView and the perceived-position grids
			// are not added in this view.
			_mainLayoutGrid.Children.Add(graphView, 2, 1);
			//colspan row span

			Grid.SetColumnSpan(_topPanel, 3);
			Grid.SetRowSpan(graphView, 5);
			Grid.SetRowSpan(micConfigGrid, 4);

			Grid.SetColumnSpan(micConfigPanelGrid, 2);
			Grid.SetColumnSpan(micConfigGrid, 2);

			_mainLayoutGrid.Children.Add(framingGrid, 0, 0);
			Grid.SetColumnSpan(framingGrid, 3);
			_mainLayoutGrid.Children.Add(_overlay, 0, 0);
			Grid.SetRowSpan(_overlay, 5);
			Grid.SetColumnSpan(_overlay, 3);

			_mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1);
			Grid.SetRowSpan(_flyoutMenu, 2);

		}

		/// <summary>
		/// Rebuilds the perceived-position panel's columns for the current mode, puts outputView
		/// into perceivedViewGrid's first cell, and then calls PopulatePerceivedPosPanel, which
		/// runs after the columns exist. Only the panel grid is cleared here, not
		/// perceivedViewGrid.
		/// </summary>
		protected override void CreatePerceivedViewGrid()
		{
			perceivedViewPanelGrid.Children.Clear(); perceivedViewPanelGrid.ColumnDefinitions.Clear(); perceivedViewPanelGrid.RowDefinitions.Clear();

			double testWidthLSDelay = TextUtils.GetTextSize("*-10.9*ms", 200, _baseFontSize).Width;
			// The angle column is 20 units wider than its measured sample. The other columns use
			// their measured widths directly.
			double testWidthLSAngle = TextUtils.GetTextSize("*90**", 200, _baseFontSize).Width + 20;
			double testWidthBaseLabel = TextUtils.GetTextSize("*Base*∡*", 200, _baseFontSize).Width;
			double testWidthPerceivedPosLabel = TextUtils.GetTextSize("*Position*", 200, _baseFontSize).Width;
			double testWidthICTDLabel = TextUtils.GetTextSize("*ICTD*", 200, _baseFontSize).Width;
			double testWidthMaxLabel = TextUtils.GetTextSize("***Max*perceived*position***", 200, _baseFontSize).Width;

			// Manual mode uses ten columns: a base-angle label and picker, a star spacer, a
			// position label, three delay columns separated by two ICTD label columns, and a
			// 2-unit end column. Auto mode uses three: a wide label, one delay-width value and a
			// star filler.
			if (!_isAuto)
			{
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthBaseLabel) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthLSAngle) }); //lsAngle
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //spacer
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthPerceivedPosLabel) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthLSDelay) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthICTDLabel) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthLSDelay) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthICTDLabel) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthLSDelay) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });

			}
			else
			{
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthMaxLabel) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthLSDelay) });
				perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			}

			perceivedViewGrid.Children.Add(outputView, 0, 0);

			PopulatePerceivedPosPanel();
		}

		/// <summary>
		/// Clears both mic grids and gives them the rows and columns for the current view; the Fill
		/// methods then place children into these cells. Fixed-height rows sit at odd indices
		/// between star rows, so any spare height is spread evenly as gaps. Source view has 8 rows
		/// (fixed at 1, 3, 5 and 7) and 6 panel columns. Graph view has 18 rows (fixed at 1, 3,
		/// ..., 17) and only 4 panel columns, with no auto-pitch or auto-mode switch columns.
		/// </summary>
		protected override void CreateMicConfigGrid()
		{
			micConfigGrid.Children.Clear();
			micConfigGrid.ColumnDefinitions.Clear();
			micConfigGrid.RowDefinitions.Clear();

			micConfigPanelGrid.Children.Clear();
			micConfigPanelGrid.RowDefinitions.Clear();
			micConfigPanelGrid.ColumnDefinitions.Clear();

			if (_isSourceView)
			{
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); 
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //distance from center
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //angle between mics
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //rotation
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //source pattern

				var testWidthConfigPreset = TextUtils.GetTextSize("*Preset*", 200, _baseFontSize).Width;
				// Switch columns are 20 units wider than their measured label text, while the
				// preset label column uses the measured width as is.
				var testWidthConfigAutoPitch = TextUtils.GetTextSize("*Auto*pitch*", 200, _baseFontSize).Width + 20;
				var testWidthConfigLargeSetup = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize).Width + 20;
				var testWidthConfigAuto = TextUtils.GetTextSize("*Auto*mode*", 200, _baseFontSize).Width + 20;

				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthConfigPreset) });
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //preset picker
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) }); //save delete preset
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthConfigAutoPitch) });// auto pitch switch
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthConfigLargeSetup) });// large setup switch
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthConfigAuto) });// auto switch
			}
			else
			{
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //distance from center label
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //distance from center slider
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //angle between mics label
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //angle between mics slider
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //rotation label
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //rotation slider
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //source pattern label
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) }); //source pattern picker
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight) });

				var testWidthConfigPreset = TextUtils.GetTextSize("*Preset*", 200, _baseFontSize).Width;
				var testWidthConfigLargeSetup = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize).Width + 20;


				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthConfigPreset) });
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //preset picker
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) }); //save delete preset
				micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthConfigLargeSetup) });// large setup switch
			}
		}

		/// <summary>
		/// Places the preset controls and the manual mic controls into the cells made by
		/// CreateMicConfigGrid for the same _isSourceView value. A call with a different view value
		/// than that of the last CreateMicConfigGrid call would target rows or columns that grid
		/// does not define.
		/// </summary>
		protected override void FillManualLayout()
		{
			micConfigPanelGrid.Children.Add(_presetLabel, 0, 0);
			micConfigPanelGrid.Children.Add(_presetPicker, 1, 0);
			micConfigPanelGrid.Children.Add(_savePresetButton, 2, 0);
			// The save and delete buttons are added to the same cell in column 2 and overlap.
			micConfigPanelGrid.Children.Add(_deletePresetButton, 2, 0);

			if (_isSourceView)
			{
				micConfigPanelGrid.Children.Add(_isAutoPitchSwitch, 3, 0);
				micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 4, 0);
				micConfigPanelGrid.Children.Add(_isAutoModeSwitch, 5, 0);

				// Each slider row is its own seven-column grid: a label, an empty gap, the
				// decrement button, a star-width slider, the increment button, another empty gap
				// and a text-box-width picker. Columns 1 and 5 are never filled.
				micConfigGrid.Children.Clear();

				var micSpacingHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };
				var testwidthArrows = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize).Width;
				var testWidthTextBox = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize).Width + 20;

				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testwidthArrows) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });

				micSpacingHorizontal.Children.Add(_micSpacingLabel, 0, 0);
				micSpacingHorizontal.Children.Add(_spacingDec, 2, 0);
				micSpacingHorizontal.Children.Add(_micSpacingSlider, 3, 0);
				micSpacingHorizontal.Children.Add(_spacingInc, 4, 0);
				micSpacingHorizontal.Children.Add(_micSpacingPicker, 6, 0);

				var angleBetweenMicsHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testwidthArrows) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });

				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicLabel, 0, 0);
				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicDec, 2, 0);
				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicSlider, 3, 0);
				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicInc, 4, 0);
				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicPicker, 6, 0);

				var micRotationHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testwidthArrows) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });

				micRotationHorizontal.Children.Add(_micRotationLabel, 0, 0);
				micRotationHorizontal.Children.Add(_micRotationDec, 2, 0);
				micRotationHorizontal.Children.Add(_micRotationSlider, 3, 0);
				micRotationHorizontal.Children.Add(_micRotationInc, 4, 0);
				micRotationHorizontal.Children.Add(_micRotationPicker, 6, 0);

				// Equal star columns on both sides of the label and picker keep that pair centred
				// in the row.
				var sourcePatternHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };
				var testWidthLeftPatternSetup = TextUtils.GetTextSize("*Right*pattern*", 200, _baseFontSize).Width;
				var testWidthLeftPatternPicker = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize).Width + 20;

				sourcePatternHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //placeholer
				sourcePatternHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthLeftPatternSetup) }); //label
				sourcePatternHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthLeftPatternPicker) }); //picker
				sourcePatternHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //gaurantees even layout

				sourcePatternHorizontal.Children.Add(_leftPatternLabel, 1, 0);
				sourcePatternHorizontal.Children.Add(_leftPatternPicker, 2, 0);

				// Rows 1, 3, 5 and 7 are the fixed-height rows defined by the source-view branch
				// of CreateMicConfigGrid.
				micConfigGrid.Children.Add(micSpacingHorizontal, 0, 1);
				micConfigGrid.Children.Add(angleBetweenMicsHorizontal, 0, 3);
				micConfigGrid.Children.Add(micRotationHorizontal, 0, 5);
				micConfigGrid.Children.Add(sourcePatternHorizontal, 0, 7);
			}
			else // graph view
			{
				// The graph-view panel has only four columns, so only the large-setup switch joins
				// the preset controls.
				micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 3, 0);

				micConfigGrid.Children.Clear();

				// In the narrow left column, the labels get their own rows, so each control row
				// drops the label column. This leaves five columns: decrement, slider, increment,
				// an empty gap and the picker.
				var micSpacingHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };

				var testWidthTextBox = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize).Width + 20;

				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micSpacingHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });



				micSpacingHorizontal.Children.Add(_spacingDec, 0, 0);
				micSpacingHorizontal.Children.Add(_micSpacingSlider, 1, 0);
				micSpacingHorizontal.Children.Add(_spacingInc, 2, 0);
				micSpacingHorizontal.Children.Add(_micSpacingPicker, 4, 0);


				var angleBetweenMicsHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };

				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				angleBetweenMicsHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });


				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicDec, 0, 0);
				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicSlider, 1, 0);
				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicInc, 2, 0);
				angleBetweenMicsHorizontal.Children.Add(_angleBetweenMicPicker, 4, 0);


				var micRotationHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };

				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
				micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });

				micRotationHorizontal.Children.Add(_micRotationDec, 0, 0);				
				micRotationHorizontal.Children.Add(_micRotationSlider, 1, 0);
				micRotationHorizontal.Children.Add(_micRotationInc, 2, 0);
				micRotationHorizontal.Children.Add(_micRotationPicker, 4, 0);

				var testWidthRightPatternPicker = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize).Width + 20;

				var wideLeftPattern = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };

				wideLeftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //placeholer
				wideLeftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthRightPatternPicker) }); //picker
				wideLeftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //gaurantees even layout

				wideLeftPattern.Children.Add(_leftPatternPicker, 1, 0);

				// Labels go on rows 1, 5, 9 and 15 and their controls on rows 3, 7, 11 and 17. Row
				// 13 stays empty.
				micConfigGrid.Children.Add(_micSpacingLabel, 0, 1);
				micConfigGrid.Children.Add(micSpacingHorizontal, 0, 3);
				micConfigGrid.Children.Add(_angleBetweenMicLabel, 0, 5);
				micConfigGrid.Children.Add(angleBetweenMicsHorizontal, 0, 7);
				micConfigGrid.Children.Add(_micRotationLabel, 0, 9);
				micConfigGrid.Children.Add(micRotationHorizontal, 0, 11);
				micConfigGrid.Children.Add(_leftPatternLabel, 0, 15);
				micConfigGrid.Children.Add(wideLeftPattern, 0, 17);
			
			}
		}
		/// <summary>
		/// Lays out auto mode using panel columns 3 to 5 and mic rows 1, 3 and 7, which only the
		/// source-view branch of CreateMicConfigGrid defines. Row 5 is left empty. The rows hold
		/// the XY/AB slider, the mic rotation controls, and a read-only summary of spacing,
		/// rotation and SRA values.
		/// </summary>
		protected override void FillAutoLayout()
		{
			micConfigPanelGrid.Children.Add(_isAutoPitchSwitch, 3, 0);
			micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 4, 0);
			micConfigPanelGrid.Children.Add(_isAutoModeSwitch, 5, 0);

			double testWidthTextBox;

			micConfigGrid.Children.Clear();

			var xyabconfigHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };
			var testwidthArrows = TextUtils.GetTextSize("**XY/AB**", 200, _baseFontSize).Width;
			testWidthTextBox = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize).Width + 20;
			var testWidthAutoValue = TextUtils.GetTextSize("*100.99*m", 200, _baseFontSize).Width;

			xyabconfigHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testwidthArrows) });
			xyabconfigHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			xyabconfigHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			xyabconfigHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			xyabconfigHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			xyabconfigHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			xyabconfigHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });

			xyabconfigHorizontal.Children.Add(_xyAbLabel, 0, 0);
			xyabconfigHorizontal.Children.Add(_xyDec, 2, 0);
			xyabconfigHorizontal.Children.Add(_xyAbSlider, 3, 0);
			xyabconfigHorizontal.Children.Add(_xyInc, 4, 0);
			xyabconfigHorizontal.Children.Add(_xyAbPicker, 6, 0);

			var micRotationHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };
			micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testwidthArrows) });
			micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight) });
			micRotationHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });


			micRotationHorizontal.Children.Add(_micRotationLabel, 0, 0);
			micRotationHorizontal.Children.Add(_micRotationDec, 2, 0);
			micRotationHorizontal.Children.Add(_micRotationSlider, 3, 0);
			micRotationHorizontal.Children.Add(_micRotationInc, 4, 0);
			micRotationHorizontal.Children.Add(_micRotationPicker, 6, 0);
			// The rotation picker and the value label share column 6. The _isAutoPitch branch
			// below makes exactly one of them visible.
			micRotationHorizontal.Children.Add(_micRotationValLabel, 6, 0);

			// With auto pitch off, the rotation slider, its buttons and the picker are shown and
			// the value label hidden. With it on, the reverse holds and only the value is
			// displayed.
			if (!_isAutoPitch)
			{
				_micRotationSlider.IsVisible = true;
				_micRotationDec.IsVisible = true;
				_micRotationInc.IsVisible = true;
				_micRotationPicker.IsVisible = true;
				_micRotationValLabel.IsVisible = false;
			}
			else
			{
				_micRotationSlider.IsVisible = false;
				_micRotationDec.IsVisible = false;
				_micRotationInc.IsVisible = false;
				_micRotationPicker.IsVisible = false;
				_micRotationValLabel.IsVisible = true;
			}


			// Eight columns hold three label-and-value pairs separated by two star spacers. All
			// three value columns share the width measured from "*100.99*m".
			var autoSelectionHorizontal = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };

			var testWidthSpacingLabel = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize).Width;
			var testWidthInfoMicSetup = TextUtils.GetTextSize("***Mic*****", 200, _baseFontSize).Width;
			var testWidthInfoRotationSetup = TextUtils.GetTextSize("**Recording****", 200, _baseFontSize).Width;

			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSpacingLabel) });
			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthAutoValue) }); //micspacing label + value
			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });//sp
			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthInfoMicSetup) }); //microtation label + value
			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthAutoValue) });
			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });//sp
			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthInfoRotationSetup) }); //SRA label + value
			autoSelectionHorizontal.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthAutoValue) });

			autoSelectionHorizontal.Children.Add(_micSpacingLabelAuto, 0, 0);
			autoSelectionHorizontal.Children.Add(_micSpacingValueAuto, 1, 0);
			autoSelectionHorizontal.Children.Add(_micRotationLabelAuto, 3, 0);
			autoSelectionHorizontal.Children.Add(_micRotationValueAuto, 4, 0);
			autoSelectionHorizontal.Children.Add(_SRALabel, 6, 0);
			autoSelectionHorizontal.Children.Add(_SRAValue, 7, 0);

			micConfigGrid.Children.Add(xyabconfigHorizontal, 0, 1);
			micConfigGrid.Children.Add(micRotationHorizontal, 0, 3);
			micConfigGrid.Children.Add(autoSelectionHorizontal, 0, 7);
		}

		/// <summary>
		/// Adds thirteen columns and the source controls to panelGrid; this method does not clear
		/// panelGrid first. The star column at index 4 pushes the four label-and-picker pairs
		/// (distance, azimuth, height and view widths) to the right, away from the source-number
		/// and source-selection pairs on the left. The two source labels are measured within a
		/// 400-unit width instead of 200.
		/// </summary>
		protected override void CreateControlPanelGrid()
		{
			var testWidthFloater = TextUtils.GetTextSize("*10*", 200, _baseFontSize).Width + 20;
			var testWidthSign = TextUtils.GetTextSize("*-180**", 200, _baseFontSize).Width + 20;
			var testWidthSourceNumLabel = TextUtils.GetTextSize("*Source*n.*", 400, _baseFontSize).Width;
			var testWidthSourceNumPickerLabel = TextUtils.GetTextSize("*Sel.*source*", 400, _baseFontSize).Width;
			var testWidthDistanceLabel = TextUtils.GetTextSize("*Distance*", 200, _baseFontSize).Width;
			var testWidthAzimuthLabel = TextUtils.GetTextSize("*Azimuth*", 200, _baseFontSize).Width;
			var testWidthHeightLabel = TextUtils.GetTextSize("*Height*", 200, _baseFontSize).Width;
			var testWidthViewLabel = TextUtils.GetTextSize("*View*", 200, _baseFontSize).Width;


			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSourceNumLabel) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthFloater) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSourceNumPickerLabel) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthFloater) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthDistanceLabel) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSign) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthAzimuthLabel) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSign) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthHeightLabel) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSign) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthViewLabel) });
			panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSign) });

			panelGrid.Children.Add(_srcNumLabel, 0, 0);
			panelGrid.Children.Add(_srcNumPicker, 1, 0);
			panelGrid.Children.Add(_srcPickerLabel, 2, 0);
			panelGrid.Children.Add(_srcPicker, 3, 0);
			panelGrid.Children.Add(_firstLabel, 5, 0);
			panelGrid.Children.Add(_firstPicker, 6, 0);
			panelGrid.Children.Add(_secondLabel, 7, 0);
			panelGrid.Children.Add(_secondPicker, 8, 0);
			panelGrid.Children.Add(_thirdLabel, 9, 0);
			panelGrid.Children.Add(_thirdPicker, 10, 0);
			panelGrid.Children.Add(_topSideLabel, 11, 0);
			panelGrid.Children.Add(_topSidePicker, 12, 0);
		}

		/// <summary>
		/// Clears graphControlGrid, rebuilds its columns for the current view and calls
		/// PopulateGraphConfigGrid, whose cell indices must match these columns.
		/// </summary>
		protected override void CreateGraphControlGrid()
		{
			var testWidthTextBox = TextUtils.GetTextSize("*10.99**", 200, _baseFontSize).Width + 20;
			var testWidthGraphLabel = TextUtils.GetTextSize("*Loc.*Curve*", 200, _baseFontSize).Width + 20;
			// Measured within a 1000-unit width, while the other samples here use 200.
			var testWidthSpeakerBaseLabel = TextUtils.GetTextSize("**Speaker base****", 1000, _baseFontSize).Width;
			var testWidthSrcHeightLabel = TextUtils.GetTextSize("**Src Height**", 200, _baseFontSize).Width;
			var testWidthMicHeightLabel = TextUtils.GetTextSize("**Mic Height**", 200, _baseFontSize).Width;
			var testWidthSrcDistLabel = TextUtils.GetTextSize("**Src Dist**", 200, _baseFontSize).Width;
			var testWidthGraphSelectionLabel = TextUtils.GetTextSize("*Graph*", 200, _baseFontSize).Width;

			graphControlGrid.Children.Clear();
			graphControlGrid.ColumnDefinitions.Clear();
			graphControlGrid.RowDefinitions.Clear();

			if (_isSourceView)
			{
				// The source view uses nine columns: the graph selector pair first, then distance,
				// source-height and mic-height label and field pairs, with a trailing star column
				// taking the rest.
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthGraphSelectionLabel) });
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthGraphLabel) });

				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSrcDistLabel) }); //mic src distance

				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });  //field
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSrcHeightLabel) });
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) }); //field
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthMicHeightLabel) });
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) }); //field
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			}
			else
			{
				// The graph view uses eleven columns. A leading star column pushes ten fixed
				// columns to the right edge: the speaker-base pair, three label and field pairs,
				// and the graph selector pair last.
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSpeakerBaseLabel) }); //speaker base

				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });  //field
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSrcDistLabel) }); //mic src distance

				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) });  //field
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthSrcHeightLabel) });

				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) }); //field
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthMicHeightLabel) });

				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthTextBox) }); //field
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthGraphSelectionLabel) });
				graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(testWidthGraphLabel) });
			}

			PopulateGraphConfigGrid();
		}



		/// <summary>
		/// Fills the graph strip with column indices that mirror CreateGraphControlGrid for the
		/// same _isSourceView. Source view uses graph 0–1, distance 2–3, source height 4–5 and mic
		/// height 6–7. Graph view leaves star column 0 empty and uses speaker angle 1–2, distance
		/// 3–4, source height 5–6, mic height 7–8 and graph 9–10.
		/// </summary>
		protected override void PopulateGraphConfigGrid()
		{
			if (_isSourceView)
			{
				graphControlGrid.Children.Add(_micDistanceLabel, 2, 0);
				graphControlGrid.Children.Add(_micDistancePicker, 3, 0);

				graphControlGrid.Children.Add(_graphViewLabel, 0, 0);
				graphControlGrid.Children.Add(_graphViewPicker, 1, 0);

				graphControlGrid.Children.Add(_srcHeightLabel, 4, 0);
				graphControlGrid.Children.Add(_srcHeightPicker, 5, 0);

				graphControlGrid.Children.Add(_micHeightLabel, 6, 0);
				graphControlGrid.Children.Add(_micHeightPicker, 7, 0);
			}
			else
			{
				// The speaker-angle label and picker fill the speaker-base column pair. In source
				// view, the source handler places these same controls in perceivedViewPanelGrid
				// instead.
				graphControlGrid.Children.Add(_lsAngleLabel, 1, 0);
				graphControlGrid.Children.Add(_lsAnglePicker, 2, 0);

				graphControlGrid.Children.Add(_micDistanceLabel, 3, 0);
				graphControlGrid.Children.Add(_micDistancePicker, 4, 0);

				graphControlGrid.Children.Add(_srcHeightLabel, 5, 0);
				graphControlGrid.Children.Add(_srcHeightPicker, 6, 0);

				graphControlGrid.Children.Add(_micHeightLabel, 7, 0);
				graphControlGrid.Children.Add(_micHeightPicker, 8, 0);

				graphControlGrid.Children.Add(_graphViewLabel, 9, 0);
				graphControlGrid.Children.Add(_graphViewPicker, 10, 0);
			}
		}
	}
}
