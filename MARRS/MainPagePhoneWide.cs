/*
 * Lays out the app's main page for a phone held in a wide orientation, arranging controls
 * inherited from MainPageComponents. The constructor derives a base font size and row height,
 * builds the source view, then wires the flyout menu. Choosing Source or Graph rebuilds
 * _mainLayoutGrid from scratch, swaps which drawing surface and control strip are visible, and
 * refills the microphone configuration area. The flag _isSourceView is set by each Build method
 * and decides which variant CreateMicConfigGrid and FillManualLayout produce, so a Build call must
 * come before them. Widths are measured from sample text at _baseFontSize, so the layout scales
 * with the font.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

using Uniforms.Misc;
using SkiaSharp;
using SkiaSharp.Views.Forms;

using MARRS.Logic;

namespace MARRS
{
    /// <summary>
    /// Overrides the layout hooks of MainPageComponents. The pickers, sliders, grids and canvases
    /// it arranges are inherited; this class only decides rows, columns, spans and where each
    /// shared view is placed for the wide phone shape.
    /// </summary>
    public class MainPagePhoneWide : MainPageComponents
    {
        /// <summary>
        /// Height of row 0 of the main grid, 1.5 row heights. Both Build methods recompute it, and
        /// it also sizes the button column and right margin of the menu grid.
        /// </summary>
        private double _topPanelHeight;
        /// <summary>
        /// Width of the column holding the drawing surface in the source view. It is set to the
        /// usable screen height, and that surface spans every row below the top panel, so it comes
        /// out roughly square.
        /// </summary>
        private double _sourceViewWidth;

        /// <summary>
        /// Screen values as passed to the constructor; height divided by density gives the
        /// layout-unit height that both Build methods use.
        /// </summary>
        protected double _widthMain;
        protected double _heightMain;
        protected double _densityMain;

        /// <summary>
        /// Order matters here. SetBaseFontSize must run first because _gridRowHeight and
        /// _baseFontSize feed every row and column size. _mainLayoutGrid must exist before
        /// BuildSourceViewGrid clears and fills it. The page starts in the source view.
        /// </summary>
        public MainPagePhoneWide(double width, double height, double density)
        {
            _widthMain = width;
            _heightMain = height;
            _densityMain = density;

            SetBaseFontSize();

            // A spacing of 2 sits between rows and between columns, so with three columns 4 units
            // of width go to spacing rather than to any column.
            _mainLayoutGrid = new Grid
            {
                RowSpacing = 2,
                ColumnSpacing = 2
            };

            BuildSourceViewGrid();
            // BuildSourceViewGrid puts graphView in the same cell as canvasView, so hiding it here
            // leaves the canvas as the visible surface; the graph control strip is hidden as well.
            graphControlGrid.IsVisible = false;
            graphView.IsVisible = false;

            // Return to the source view. BuildSourceViewGrid sets _isSourceView to true, and
            // CreateMicConfigGrid reads it afterwards, so reordering these calls would build the
            // graph-view rows. InvalidateSurface makes the canvas repaint now that it is shown
            // again.
            _flyoutMenu.OnSourceClick += (s, e) =>
            {
                // The same label instance is shown in the graph view with the longer speaker-base
                // text; it is reset to the short text for the source-view column.
                _lsAngleLabel.Text = "Base ∡";
                IsFlyoutMenuVisible(false);
                BuildSourceViewGrid();
                canvasView.IsVisible = true;
                canvasView.InvalidateSurface();
                graphControlGrid.IsVisible = false;
                panelGrid.IsVisible = true;
                graphView.IsVisible = false;
                graphControlGrid.IsVisible = false;
                // The graph handler moves the angle label and picker into graphControlGrid. In
                // manual mode they are put back into the first two cells of
                // perceivedViewPanelGrid; in auto mode that panel has other columns, so they are
                // left out.
                if (!_isAuto)
                {
                    perceivedViewPanelGrid.Children.Add(_lsAngleLabel, 0, 0);
                    perceivedViewPanelGrid.Children.Add(_lsAnglePicker, 1, 0);
                }

                CreateMicConfigGrid();
                FillMicLayout();
            };
            // Switch to the graph view. Auto mode is switched off first because the graph variant
            // is filled by FillManualLayout. BuildGraphViewGrid sets _isSourceView to false before
            // CreateMicConfigGrid reads it.
            _flyoutMenu.OnGraphClick += (s, e) =>
            {
                if (_isAuto)
                {
                    _isAutoModeSwitch.IsToggled = false;
                }
                _lsAngleLabel.Text = "Speaker base ∡";
                IsFlyoutMenuVisible(false);
                BuildGraphViewGrid();

                canvasView.IsVisible = false;
                graphControlGrid.IsVisible = true;
                graphView.IsVisible = true;
                graphView.InvalidateSurface();
                panelGrid.IsVisible = false;
                graphControlGrid.IsVisible = true;
                // The angle label and picker go into columns 1 and 2, the same cells
                // PopulateGraphConfigGrid uses. Column 1 is sized to the speaker-base text set
                // above.
                graphControlGrid.Children.Add(_lsAngleLabel, 1, 0);
                graphControlGrid.Children.Add(_lsAnglePicker, 2, 0);

                CreateMicConfigGrid();
                FillManualLayout();
            };
            // Font sizes are pushed to the menu and controls only once _baseFontSize is known.
            // Content is assigned last, so the page receives the finished grid.
            _flyoutMenu.ChangeFontSize(_baseFontSize);

            UpdateUIFontSizes();

            Content = _mainLayoutGrid;
        }

        /// <summary>
        /// Derives the two values every other size depends on. Example: a small label size of 14
        /// gives a base of 11. If the measured sample text is 20 high, the row height is 38 on iOS
        /// and 35 elsewhere.
        /// </summary>
        protected override void SetBaseFontSize()
        {
            // Base font size based on label size
            _baseFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            _baseFontSize -= 3; //Dropping font size for this phone wide view (1 step)
            var textSize = TextUtils.GetTextSize("test", 200, _baseFontSize);

            _gridRowHeight = DeviceInfo.Platform == DevicePlatform.iOS ? textSize.Height * 1.9 : textSize.Height * 1.75;
        }

        /// <summary>
        /// Rebuilds _mainLayoutGrid for the source view. The top panel runs across the full width.
        /// The perceived-position panel and view and the mic config panel and grid fill the two
        /// star columns on the left. The drawing surfaces sit in a fixed column on the right.
        /// Everything is cleared first, so the flyout handler can call it repeatedly.
        /// </summary>
        protected override void BuildSourceViewGrid()
        {
            _isSourceView = true;
            // Base row height based on calculated font size
            _topPanelHeight = _gridRowHeight * 1.5;
            // Example: a height of 1080 at density 3 gives 360 units. With a row height of 38 the
            // top panel is 57, leaving 303 for the column, or 281 after the iOS adjustment below.
            // That matches the combined height of rows 1 to 4, not counting spacing, which the
            // canvas spans.
            _sourceViewWidth = (_heightMain / _densityMain) - _topPanelHeight;
            if (Device.RuntimePlatform == "iOS")
                _sourceViewWidth -= 22; //Hack to account for iOS 7inc layout adjustments -- height / density reports
            // higher than what's drawable. (due to gestures I think as they're factored into the height but they
            // don't actually count for the visible view)

            #region Base Layout
            _mainLayoutGrid.RowDefinitions.Clear();
            _mainLayoutGrid.ColumnDefinitions.Clear();
            // Both Build methods reuse the same grid and the same shared child views. Clearing
            // rows, columns and children removes whatever layout the other view left behind.
            _mainLayoutGrid.Children.Clear();

            // Five rows: the top panel, a one-row-height panel row, a star row that takes what is
            // left, another panel row, and a mic config area six row heights tall.
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_topPanelHeight, GridUnitType.Absolute) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight * 6, GridUnitType.Absolute) });

            // The two star columns split what remains after the fixed source column equally.
            // Example: 800 units wide, a 281 column and 4 units of spacing leave 257.5 for each.
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_sourceViewWidth, GridUnitType.Absolute) });

            _mainLayoutGrid.Children.Add(_topPanel, 0, 0);
            _mainLayoutGrid.Children.Add(perceivedViewPanelGrid, 0, 1);
            _mainLayoutGrid.Children.Add(perceivedViewGrid, 0, 2);
            // canvasView and graphView share this cell and span; the flyout handlers show one and
            // hide the other.
            _mainLayoutGrid.Children.Add(canvasView, 2, 1);
            _mainLayoutGrid.Children.Add(micConfigPanelGrid, 0, 3);
            _mainLayoutGrid.Children.Add(micConfigGrid, 0, 4);
            _mainLayoutGrid.Children.Add(graphView, 2, 1);

            // The top panel crosses all three columns, the left content spans the two star
            // columns, and both surfaces span rows 1 to 4.
            Grid.SetColumnSpan(_topPanel, 3);
            Grid.SetRowSpan(canvasView, 4);
            Grid.SetRowSpan(graphView, 4);
            Grid.SetColumnSpan(perceivedViewGrid, 2);
            Grid.SetColumnSpan(perceivedViewPanelGrid, 2);
            Grid.SetColumnSpan(micConfigPanelGrid, 2);
            Grid.SetColumnSpan(micConfigGrid, 2);

            // Flyout menu space
            var menuGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // The menu grid sits in row 0 over the top panel. Star rows above and below a single
            // fixed row center the control strip vertically. With a 57 top panel and a 38 row,
            // each star row gets 9.5, since this grid has no spacing.
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // Column 0 is 1.7 top-panel heights wide and holds the hamburger and close buttons in
            // one cell, spanning all three rows. Column 2 leaves a right margin of half a
            // top-panel height.
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 1.7, GridUnitType.Absolute) });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 0.5, GridUnitType.Absolute) });
            menuGrid.Children.Add(_hamburgerButton, 0, 0);
            menuGrid.Children.Add(_closeButton, 0, 0);
            // panelGrid and graphControlGrid share the middle cell. The flyout handlers choose
            // which one is visible; graphControlGrid starts hidden.
            menuGrid.Children.Add(panelGrid, 1, 1);
            menuGrid.Children.Add(graphControlGrid, 1, 1);

            graphControlGrid.IsVisible = false;

            Grid.SetRowSpan(_hamburgerButton, 3);
            Grid.SetRowSpan(_closeButton, 3);

            // Child order sets drawing order. The menu grid goes above the top panel. The overlay
            // covers all five rows and three columns. The flyout menu is added last, so it draws
            // above the overlay, in column 0 across rows 1 and 2.
            _mainLayoutGrid.Children.Add(menuGrid, 0, 0);
            Grid.SetColumnSpan(menuGrid, 3);
            _mainLayoutGrid.Children.Add(_overlay, 0, 0);
            Grid.SetRowSpan(_overlay, 5);
            Grid.SetColumnSpan(_overlay, 3);
            _mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1);
            Grid.SetRowSpan(_flyoutMenu, 2);
            #endregion

        }
        /// <summary>
        /// Rebuilds _mainLayoutGrid for the graph view. It keeps the same five rows, but two fixed
        /// left columns hold the mic config controls. The star column on the right gives the graph
        /// whatever width remains. canvasView and the perceived-position grids are not placed in
        /// this layout.
        /// </summary>
        protected override void BuildGraphViewGrid()
        {
            _isSourceView = false;
            // Both left columns are multiples of this sample text's width; if it measures 60, they
            // are 204 and 66 units.
            var ptEquivalent = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize).Width;
            _topPanelHeight = _gridRowHeight * 1.5;
            _sourceViewWidth = (_heightMain / _densityMain) - _topPanelHeight;
            #region Base Layout
            _mainLayoutGrid.RowDefinitions.Clear();
            _mainLayoutGrid.ColumnDefinitions.Clear();
            _mainLayoutGrid.Children.Clear();

            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_topPanelHeight, GridUnitType.Absolute) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight * 6, GridUnitType.Absolute) });

            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptEquivalent * 3.4, GridUnitType.Absolute) });
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptEquivalent * 1.1, GridUnitType.Absolute) });
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            _mainLayoutGrid.Children.Add(_topPanel, 0, 0);
            // The mic config panel moves up to row 1. The mic config grid starts at row 2 with a
            // row span of 3, so it takes the star row and both fixed rows below it.
            _mainLayoutGrid.Children.Add(micConfigPanelGrid, 0, 1);
            _mainLayoutGrid.Children.Add(micConfigGrid, 0, 2);
            _mainLayoutGrid.Children.Add(graphView, 2, 1);

            Grid.SetColumnSpan(_topPanel, 3);
            // The graph spans rows 1 to 4 of the star column, the full height below the top panel.
            Grid.SetRowSpan(graphView, 4);
            Grid.SetRowSpan(micConfigGrid, 3);
            Grid.SetColumnSpan(micConfigPanelGrid, 2);
            Grid.SetColumnSpan(micConfigGrid, 2);

            // Flyout menu space
            var menuGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            // The menu grid is built exactly as in the source view, so the buttons, control
            // strips, overlay and flyout keep the same positions in both views.
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 1.7, GridUnitType.Absolute) });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 0.5, GridUnitType.Absolute) });
            menuGrid.Children.Add(_hamburgerButton, 0, 0);
            menuGrid.Children.Add(_closeButton, 0, 0);
            menuGrid.Children.Add(panelGrid, 1, 1);
            menuGrid.Children.Add(graphControlGrid, 1, 1);

            graphControlGrid.IsVisible = false;

            Grid.SetRowSpan(_hamburgerButton, 3);
            Grid.SetRowSpan(_closeButton, 3);

            _mainLayoutGrid.Children.Add(menuGrid, 0, 0);
            Grid.SetColumnSpan(menuGrid, 3);
            _mainLayoutGrid.Children.Add(_overlay, 0, 0);
            Grid.SetRowSpan(_overlay, 5);
            Grid.SetColumnSpan(_overlay, 3);
            _mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1);
            Grid.SetRowSpan(_flyoutMenu, 2);
            #endregion

        }

        /// <summary>
        /// Rebuilds the columns of perceivedViewPanelGrid for manual or auto mode and places
        /// outputView in perceivedViewGrid. PopulatePerceivedPosPanel then places the panel's
        /// children, so it relies on the column count chosen here.
        /// </summary>
        protected override void CreatePerceivedViewGrid()
        {
            #region Clean UP
            perceivedViewPanelGrid.Children.Clear();
            perceivedViewPanelGrid.ColumnDefinitions.Clear();
            perceivedViewPanelGrid.RowDefinitions.Clear();
            #endregion

            #region Perceived Panel points equivalent
            // Each width is the measured width of sample text at the base font. The asterisks are
            // measured too and widen the result. The angle column gets 20 extra for its picker.
            double ptSpacing = TextUtils.GetTextSize("*-10.9*ms", 200, _baseFontSize).Width;
            double ptAngle = TextUtils.GetTextSize("*90**", 200, _baseFontSize).Width + 20;
            double ptPositont = TextUtils.GetTextSize("*Base*∡*", 200, _baseFontSize).Width;
            double ptPosition = TextUtils.GetTextSize("*Position*", 200, _baseFontSize).Width;
            double ptICTD = TextUtils.GetTextSize("*ICTD*", 200, _baseFontSize).Width;
            double ptMaxPerceived = TextUtils.GetTextSize("***Max*perceived*position***", 200, _baseFontSize).Width;
            #endregion

            #region Build perceived view panel grid

            // Manual mode uses ten columns: the base-angle label and picker, a star gap, then a
            // position column, alternating value and ICTD columns, and a 2-unit column at the end.
            if (!_isAuto)
            {
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptPositont, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAngle, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptPosition, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptSpacing, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptICTD, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptSpacing, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptICTD, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptSpacing, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Absolute) });
            }
            else
            {
                // Auto mode uses three columns: a wide label, a value column, and a star column
                // for the remaining width.
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMaxPerceived, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptSpacing, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //SRALabel
            }

            perceivedViewGrid.Children.Add(outputView, 0, 0);

            PopulatePerceivedPosPanel();
            #endregion
        }

        /// <summary>
        /// Clears both mic config grids and rebuilds their rows and columns for the current view,
        /// read from _isSourceView. It adds no children, so a Fill method must follow. Both
        /// branches alternate star and fixed rows, so controls sit in the odd rows with flexible
        /// gaps between them.
        /// </summary>
        protected override void CreateMicConfigGrid()
        {
            #region Clean UP
            micConfigGrid.Children.Clear();
            micConfigGrid.ColumnDefinitions.Clear();
            micConfigGrid.RowDefinitions.Clear();

            micConfigPanelGrid.Children.Clear();
            micConfigPanelGrid.RowDefinitions.Clear();
            micConfigPanelGrid.ColumnDefinitions.Clear();
            #endregion
            if (_isSourceView)
            {
                #region Build Mic config grid

                // The four fixed rows are at indices 1, 3, 5 and 7. With a 35 row height the area
                // is 210 units: the fixed rows take 140, leaving about 70 for the four star gaps,
                // roughly 17.5 each before spacing.
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

                // Calc required columns for switches
                var ptAutoPitch = TextUtils.GetTextSize("*Auto*pitch*", 200, _baseFontSize).Width + 20;
                // Each switch column is its caption's measured width plus 20, leaving room for the
                // switch itself.
                var ptLargeSetup = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize).Width + 20;
                var ptAutoMode = TextUtils.GetTextSize("*Auto*mode*", 200, _baseFontSize).Width + 20;

                // Micconfig panel column definitions
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Star column 0 takes the preset picker. Column 1 is one row height wide, a square
                // cell for the save or delete button. Columns 2 to 4 hold the three switches.
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAutoPitch, GridUnitType.Absolute) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptLargeSetup, GridUnitType.Absolute) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAutoMode, GridUnitType.Absolute) });

                #endregion
            }
            else //Graph view (cardioid polar/directivity graph)
            {
                #region Build Mic config grid
                // The graph variant has eighteen rows, with fixed rows at the odd indices 1 to 17,
                // nine in all. In the narrow left columns each label gets its own row above its
                // control.
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

                // Calc required columns for switches
                var ptSwitch = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize).Width + 20;
                // Micconfig panel column definitions
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // Only one switch column here; FillManualLayout puts the large setup switch in it.
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptSwitch, GridUnitType.Absolute) });
                #endregion
            }
        }

        /// <summary>
        /// Places the manual-mode controls into the grids CreateMicConfigGrid just built, choosing
        /// the layout by _isSourceView. The source branch returns early; the code after it is the
        /// graph branch. Row and column indices must match the definitions made there.
        /// </summary>
        protected override void FillManualLayout()
        {
            double rowHeight;
            if (_isSourceView)
            {
                micConfigPanelGrid.Children.Add(_presetPicker, 0, 0);
                micConfigPanelGrid.Children.Add(_savePresetButton, 1, 0);
                // The save and delete buttons are added to one cell, so they occupy the same
                // place.
                micConfigPanelGrid.Children.Add(_deletePresetButton, 1, 0);
                micConfigPanelGrid.Children.Add(_isAutoPitchSwitch, 2, 0);
                micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 3, 0);
                micConfigPanelGrid.Children.Add(_isAutoModeSwitch, 4, 0);
                rowHeight = _gridRowHeight;

                // Removes any children from an earlier fill before the new detail grids are added.
                micConfigGrid.Children.Clear();

                // Mic spacing - requires multiple nested grids because of the extreme precession that androind requires to
                // properly position it

                var micSpacingDetailsGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                // All three slider rows share the same label width and value width, so their
                // sliders line up. The value column is the sample value's width plus 20.
                var ptMS = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize).Width;
                var ptMSVal = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize).Width + 20;

                // Seven columns: label, an empty square spacer, decrement button, star slider,
                // increment button, another empty square spacer, and the value picker. Columns 1
                // and 5 receive no child.
                micSpacingDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMS, GridUnitType.Absolute) });
                micSpacingDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micSpacingDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micSpacingDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micSpacingDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micSpacingDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micSpacingDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMSVal, GridUnitType.Absolute) });

                micSpacingDetailsGrid.Children.Add(_micSpacingLabel, 0, 0);
                micSpacingDetailsGrid.Children.Add(_spacingDec, 2, 0);
                micSpacingDetailsGrid.Children.Add(_micSpacingSlider, 3, 0);
                micSpacingDetailsGrid.Children.Add(_spacingInc, 4, 0);
                micSpacingDetailsGrid.Children.Add(_micSpacingPicker, 6, 0);

                // AngleBetweenMics
                var angleBetweenMicsDetailsGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                angleBetweenMicsDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMS, GridUnitType.Absolute) });
                angleBetweenMicsDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                angleBetweenMicsDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                angleBetweenMicsDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                angleBetweenMicsDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                angleBetweenMicsDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                angleBetweenMicsDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMSVal, GridUnitType.Absolute) });

                angleBetweenMicsDetailsGrid.Children.Add(_angleBetweenMicLabel, 0, 0);
                angleBetweenMicsDetailsGrid.Children.Add(_angleBetweenMicDec, 2, 0);
                angleBetweenMicsDetailsGrid.Children.Add(_angleBetweenMicSlider, 3, 0);
                angleBetweenMicsDetailsGrid.Children.Add(_angleBetweenMicInc, 4, 0);
                angleBetweenMicsDetailsGrid.Children.Add(_angleBetweenMicPicker, 6, 0);

                // MicRotation
                var micRotationDetailsGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMS, GridUnitType.Absolute) });
                micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
                micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMSVal, GridUnitType.Absolute) });

                micRotationDetailsGrid.Children.Add(_micRotationLabel, 0, 0);
                micRotationDetailsGrid.Children.Add(_micRotationDec, 2, 0);
                micRotationDetailsGrid.Children.Add(_micRotationSlider, 3, 0);
                micRotationDetailsGrid.Children.Add(_micRotationInc, 4, 0);
                micRotationDetailsGrid.Children.Add(_micRotationPicker, 6, 0);

                // Left pattern

                var ptLp = TextUtils.GetTextSize("*Right*pattern*", 200, _baseFontSize).Width;
                var ptLpType = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize).Width + 20; //kinda hacky, but super*cardioid is the largest

                // Star columns on both sides center the left-pattern label and picker in the row.
                // The label column is measured on the longer right-pattern caption.
                var leftPatternGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                leftPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                leftPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptLp, GridUnitType.Absolute) });
                leftPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptLpType, GridUnitType.Absolute) });
                leftPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                leftPatternGrid.Children.Add(_leftPatternLabel, 1, 0);
                leftPatternGrid.Children.Add(_leftPatternPicker, 2, 0);

                // The four groups go into the fixed rows 1, 3, 5 and 7 defined for the source
                // view.
                micConfigGrid.Children.Add(micSpacingDetailsGrid, 0, 1);
                micConfigGrid.Children.Add(angleBetweenMicsDetailsGrid, 0, 3);
                micConfigGrid.Children.Add(micRotationDetailsGrid, 0, 5);
                micConfigGrid.Children.Add(leftPatternGrid, 0, 7);
                return;
            }

            // Else Graph View (cardioid graph/directivity)
            micConfigPanelGrid.Children.Add(_presetPicker, 0, 0);
            // This panel has only three columns, so the preset picker, the shared save and delete
            // cell, and the large setup switch are all that is placed.
            micConfigPanelGrid.Children.Add(_savePresetButton, 1, 0);
            micConfigPanelGrid.Children.Add(_deletePresetButton, 1, 0);
            micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 2, 0);

            rowHeight = _gridRowHeight;
            micConfigGrid.Children.Clear();
            var micSpacingDetailsGrid2 = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            var ptMSVal2 = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize).Width + 20;

            // Five columns and no label column: decrement, star slider, increment, an empty square
            // spacer and the value picker. The labels go into separate rows of micConfigGrid
            // instead.
            micSpacingDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micSpacingDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            micSpacingDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micSpacingDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micSpacingDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMSVal2, GridUnitType.Absolute) });

            micSpacingDetailsGrid2.Children.Add(_spacingDec, 0, 0);
            micSpacingDetailsGrid2.Children.Add(_micSpacingSlider, 1, 0);
            micSpacingDetailsGrid2.Children.Add(_spacingInc, 2, 0);
            micSpacingDetailsGrid2.Children.Add(_micSpacingPicker, 4, 0);

            // AngleBetweenMics
            var angleBetweenMicsDetailsGrid2 = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            angleBetweenMicsDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            angleBetweenMicsDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            angleBetweenMicsDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            angleBetweenMicsDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            angleBetweenMicsDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMSVal2, GridUnitType.Absolute) });

            angleBetweenMicsDetailsGrid2.Children.Add(_angleBetweenMicDec, 0, 0);
            angleBetweenMicsDetailsGrid2.Children.Add(_angleBetweenMicSlider, 1, 0);
            angleBetweenMicsDetailsGrid2.Children.Add(_angleBetweenMicInc, 2, 0);
            angleBetweenMicsDetailsGrid2.Children.Add(_angleBetweenMicPicker, 4, 0);

            // MicRotation
            var micRotationDetailsGrid2 = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            micRotationDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micRotationDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            micRotationDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micRotationDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micRotationDetailsGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptMSVal2, GridUnitType.Absolute) });

            micRotationDetailsGrid2.Children.Add(_micRotationDec, 0, 0);
            micRotationDetailsGrid2.Children.Add(_micRotationSlider, 1, 0);
            micRotationDetailsGrid2.Children.Add(_micRotationInc, 2, 0);
            micRotationDetailsGrid2.Children.Add(_micRotationPicker, 4, 0);

            // Left pattern

            var ptLpType2 = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize).Width + 20; //kinda hacky, but super*cardioid is the largest

            var leftPatternGrid2 = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            leftPatternGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            leftPatternGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptLpType2, GridUnitType.Absolute) });
            leftPatternGrid2.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            leftPatternGrid2.Children.Add(_leftPatternPicker, 1, 0);

            // Labels and control rows alternate through fixed rows 1 to 11. Row 13 stays empty,
            // and the left-pattern label and picker use rows 15 and 17.
            micConfigGrid.Children.Add(_micSpacingLabel, 0, 1);
            micConfigGrid.Children.Add(micSpacingDetailsGrid2, 0, 3);
            micConfigGrid.Children.Add(_angleBetweenMicLabel, 0, 5);
            micConfigGrid.Children.Add(angleBetweenMicsDetailsGrid2, 0, 7);
            micConfigGrid.Children.Add(_micRotationLabel, 0, 9);
            micConfigGrid.Children.Add(micRotationDetailsGrid2, 0, 11);
            micConfigGrid.Children.Add(_leftPatternLabel, 0, 15);
            micConfigGrid.Children.Add(leftPatternGrid2, 0, 17);
        }

        /// <summary>
        /// Fills the auto-mode controls into grids shaped by CreateMicConfigGrid's source branch,
        /// using its switch columns 2 to 4 and its fixed rows. No preset picker or preset buttons
        /// are placed.
        /// </summary>
        protected override void FillAutoLayout()
        {
            micConfigPanelGrid.Children.Add(_isAutoPitchSwitch, 2, 0);
            micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 3, 0);
            micConfigPanelGrid.Children.Add(_isAutoModeSwitch, 4, 0);

            var rowHeight = _gridRowHeight;
            micConfigGrid.Children.Clear();
            // Fill to match
            var xyAbDetailsGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 }; // Inner grid
            // pt sizes the label column of both slider rows, and ptVals their value column.
            var pt = TextUtils.GetTextSize("**XY/AB**", 200, _baseFontSize).Width;
            var ptVals = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize).Width + 20;
            // This measures a wider value such as "100.99 m" for the read-only values in the auto
            // values row.
            var ptAbsVals = TextUtils.GetTextSize("*100.99*m", 200, _baseFontSize).Width;
            // Start with the config stuff

            xyAbDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(pt, GridUnitType.Absolute) });
            xyAbDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            xyAbDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            xyAbDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            xyAbDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            xyAbDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            xyAbDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptVals, GridUnitType.Absolute) });

            // Same seven-column pattern as the manual rows; columns 1 and 5 stay empty.
            xyAbDetailsGrid.Children.Add(_xyAbLabel, 0, 0);
            xyAbDetailsGrid.Children.Add(_xyDec, 2, 0);
            xyAbDetailsGrid.Children.Add(_xyAbSlider, 3, 0);
            xyAbDetailsGrid.Children.Add(_xyInc, 4, 0);
            xyAbDetailsGrid.Children.Add(_xyAbPicker, 6, 0);

            // MicRotation
            var micRotationDetailsGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(pt, GridUnitType.Absolute) });
            micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rowHeight, GridUnitType.Absolute) });
            micRotationDetailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptVals, GridUnitType.Absolute) });

            micRotationDetailsGrid.Children.Add(_micRotationLabel, 0, 0);
            micRotationDetailsGrid.Children.Add(_micRotationDec, 2, 0);
            micRotationDetailsGrid.Children.Add(_micRotationSlider, 3, 0);
            micRotationDetailsGrid.Children.Add(_micRotationInc, 4, 0);
            micRotationDetailsGrid.Children.Add(_micRotationPicker, 6, 0);
            // The picker and the read-only value label share cell 6, and the branch below shows
            // one of them. With auto pitch on, rotation is not edited here, so the slider, buttons
            // and picker are hidden and only the value label shows. With auto pitch off it is the
            // reverse.
            micRotationDetailsGrid.Children.Add(_micRotationValLabel, 6, 0);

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


            #region Auto Values Row/Grid Setup
            var autoValuesGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            // Label widths come from sample captions. Every value column uses the wider ptAbsVals.
            var ptSpacing = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize).Width;
            var ptAngle = TextUtils.GetTextSize("***Mic*****", 200, _baseFontSize).Width;
            var ptRecordingAngle = TextUtils.GetTextSize("**Recording****", 200, _baseFontSize).Width;

            // The auto values row holds three label/value pairs separated by two star columns that share
            // the remaining width equally.
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptSpacing, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAbsVals, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAngle, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAbsVals, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptRecordingAngle, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAbsVals, GridUnitType.Absolute) });

            // The pairs go in columns 0 and 1, 3 and 4, and 6 and 7; the star columns 2 and 5 stay
            // empty as gaps.
            autoValuesGrid.Children.Add(_micSpacingLabelAuto, 0, 0);
            autoValuesGrid.Children.Add(_micSpacingValueAuto, 1, 0);

            autoValuesGrid.Children.Add(_micRotationLabelAuto, 3, 0);
            autoValuesGrid.Children.Add(_micRotationValueAuto, 4, 0);

            autoValuesGrid.Children.Add(_SRALabel, 6, 0);
            autoValuesGrid.Children.Add(_SRAValue, 7, 0);


            #endregion

            // Rows 1 and 3 hold the sliders and row 7 holds the auto values row. Row 5 stays empty.
            micConfigGrid.Children.Add(xyAbDetailsGrid, 0, 1);
            micConfigGrid.Children.Add(micRotationDetailsGrid, 0, 3);
            micConfigGrid.Children.Add(autoValuesGrid, 0, 7);

        }

        /// <summary>
        /// Defines the thirteen columns of the source-view control strip and places its labels and
        /// pickers. Column 4 is the only star column. The source selection stays at the left, the
        /// four label and picker pairs at the right, and the gap absorbs any spare width.
        /// </summary>
        protected override void CreateControlPanelGrid()
        {
            // Picker columns are a sample value's width plus 20. doubleInsetPT measures a wider
            // signed sample and is used for the four right-hand pickers.
            double insetPT = TextUtils.GetTextSize("*10*", 200, _baseFontSize).Width + 20; // Kinda stupid but whatever
            double doubleInsetPT =
                    TextUtils.GetTextSize("*-180**", 200, _baseFontSize).Width + 20; // Kinda stupid but whatever
            double ptLabelSrcNum = TextUtils.GetTextSize("*Source*n.*", 400, _baseFontSize).Width;
            double ptPickerSrcNum = TextUtils.GetTextSize("*Sel.*source*", 400, _baseFontSize).Width;
            double ptDistance = TextUtils.GetTextSize("*Distance*", 200, _baseFontSize).Width;
            double ptAzimuth = TextUtils.GetTextSize("*Azimuth*", 200, _baseFontSize).Width;
            double ptHeight = TextUtils.GetTextSize("*Height*", 200, _baseFontSize).Width;
            double ptView = TextUtils.GetTextSize("*View*", 200, _baseFontSize).Width;


            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptLabelSrcNum, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(insetPT, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptPickerSrcNum, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(insetPT, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptDistance, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(doubleInsetPT, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptAzimuth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(doubleInsetPT, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptHeight, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(doubleInsetPT, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptView, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(doubleInsetPT, GridUnitType.Absolute) });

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
        /// Defines the eleven columns of the graph control strip, then calls
        /// PopulateGraphConfigGrid to place children. Column 0 is a star that pushes the controls
        /// to the right edge; columns 1 to 10 hold five label and picker pairs.
        /// </summary>
        protected override void CreateGraphControlGrid()
        {
            // Picker columns here get 22 on top of the sample width; the graph picker column gets
            // 20.
            double insetPT = TextUtils.GetTextSize("*10.9**", 200, _baseFontSize).Width + 22;
            double ptGraphPicker = TextUtils.GetTextSize("*Loc.*Curve*", 200, _baseFontSize).Width + 20;

            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Column 1 is measured on the speaker-base caption that the graph handler gives
            // _lsAngleLabel.
            double ptSpeakerBase = TextUtils.GetTextSize("**Speaker base****", 1000, _baseFontSize).Width;
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptSpeakerBase, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(insetPT, GridUnitType.Absolute) });

            double ptLabelSrcHght = TextUtils.GetTextSize("*Src Height*", 200, _baseFontSize).Width;
            double ptLabelMicHght = TextUtils.GetTextSize("*Mic Height*", 200, _baseFontSize).Width;
            double ptPickerSrcDist = TextUtils.GetTextSize("*Src Dist.*", 200, _baseFontSize).Width;

            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptPickerSrcDist, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(insetPT, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptLabelSrcHght, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(insetPT, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptLabelMicHght, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(insetPT, GridUnitType.Absolute) });

            double ptGraphLabel = TextUtils.GetTextSize("*Graph*", 200, _baseFontSize).Width;
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptGraphLabel, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ptGraphPicker, GridUnitType.Absolute) });

            PopulateGraphConfigGrid();
        }

        /// <summary>
        /// Places the graph controls into columns 1 to 10 of graphControlGrid in label-then-picker
        /// order, leaving the star column 0 empty. _lsAngleLabel and _lsAnglePicker go into the
        /// same cells the graph handler uses.
        /// </summary>
        protected override void PopulateGraphConfigGrid()
        {
            #region Plotting grid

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

            #endregion
        }
    }
}
