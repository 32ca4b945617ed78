/*
 * Arranges the widgets inherited from MainPageComponents into one main Grid for a tall phone
 * screen, as either a source view (canvas on the right) or a graph view (graph on the right), with
 * mic controls on the left in both. The constructor stores the screen size, derives the base font
 * size and row height, builds the source view and wires the flyout menu. Each menu click clears
 * and refills the same main grid. The Build methods set _isSourceView, which CreateMicConfigGrid
 * and FillManualLayout read, so a Build call must come first. Shared widgets move between grids
 * when the view changes.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using Uniforms.Misc;
namespace MARRS
{
    /// <summary>
    /// Holds no widgets of its own apart from layout sizes. The grids and controls it places
    /// (panelGrid, micConfigGrid, canvasView, graphView, the pickers and switches) come from
    /// MainPageComponents, and the methods here only size rows and columns and decide which cell
    /// each one goes in.
    /// </summary>
    public class MainPagePhoneTall : MainPageComponents
    {
        /// <summary>
        /// Height of the top row of the main grid. Each Build method recomputes it from
        /// _gridRowHeight: 2.4 row heights when _heightMain is under 700, otherwise 2.3.
        /// </summary>
        private double _topPanelHeight;
        /// <summary>
        /// Width of the right column in the source view, computed as _heightMain / _densityMain
        /// minus _topPanelHeight. Both Build methods compute it, but only BuildSourceViewGrid uses
        /// it as a column width.
        /// </summary>
        private double _sourceViewWidth;

        /// <summary>
        /// Screen dimensions passed to the constructor. _heightMain picks the font and row-height
        /// factors, and together with _densityMain it gives the width of the right column.
        /// </summary>
        protected double _widthMain;
        protected double _heightMain;
        protected double _densityMain;
        /// <summary>
        /// Constructor for MainPagePhoneTall 
        /// </summary>
        /// <param name="width">Width of view</param>
        /// <param name="height">Height of view</param>
        /// <param name="density">Density of view</param>
        public MainPagePhoneTall(double width, double height, double density)
        {
            // These must be stored before SetBaseFontSize runs, because that method and the Build
            // methods read _heightMain and _densityMain.
            _widthMain = width;
            _heightMain = height;
            _densityMain = density;
            // Must run before any grid is built, since every absolute row and column size below is
            // derived from _gridRowHeight or from text measured at _baseFontSize.
            SetBaseFontSize();

            // Created only once. The Build methods clear and refill this same instance instead of
            // replacing it, so the Content assignment at the end stays pointed at the live layout
            // after every view switch.
            _mainLayoutGrid = new Grid { RowSpacing = 2, ColumnSpacing = 2 };

            // The page opens in the source view, and this call sets _isSourceView to true. The two
            // lines after it hide the graph widgets, which share the canvas cell and the top-panel
            // cell with source-view widgets.
            BuildSourceViewGrid();
            graphControlGrid.IsVisible = false;
            graphView.IsVisible = false;

            // Switches back to the source view by rebuilding the main grid and then making the
            // canvas and the source control panel visible while hiding the graph widgets.
            _flyoutMenu.OnSourceClick += (s, e) =>
            {
                // Uses the shorter caption in the source view, where CreatePerceivedViewGrid sizes
                // the label's column from the measured "Base ∡" sample. The graph view uses the
                // longer caption in a column sized for "Speaker base".
                _lsAngleLabel.Text = "Base \u2221";
                IsFlyoutMenuVisible(false);
                // Must run before CreateMicConfigGrid below, because it sets _isSourceView, which
                // decides the row and column layout of the mic grids.
                BuildSourceViewGrid();
                canvasView.IsVisible = true;
                canvasView.InvalidateSurface();
                graphControlGrid.IsVisible = false;
                panelGrid.IsVisible = true;
                graphView.IsVisible = false;
                graphControlGrid.IsVisible = false;

                // In manual mode, the angle label and picker go back into columns 0 and 1 of
                // perceivedViewPanelGrid. CreatePerceivedViewGrid sizes those columns for the
                // angle caption and its picker. In auto mode that panel has only three columns, so
                // the pair is not placed there.
                if (!_isAuto)
                {
                    perceivedViewPanelGrid.Children.Add(_lsAngleLabel, 0, 0);
                    perceivedViewPanelGrid.Children.Add(_lsAnglePicker, 1, 0);
                }
                // After re-parenting, the mic rows are rebuilt in the layout of the current mode.
                CreateMicConfigGrid();
                FillMicLayout();
            };
            // Switches to the graph view: rebuilds the main grid without the perceived-position
            // widgets, shows the graph and its control strip, and hides the canvas and the source
            // control panel.
            _flyoutMenu.OnGraphClick += (s, e) =>
            {
                // The graph view offers only the manual controls; this handler always calls
                // FillManualLayout below. If auto mode is on, its switch is turned off first.
                if (_isAuto)
                {
                    _isAutoModeSwitch.IsToggled = false;
                }
                _lsAngleLabel.Text = "Speaker base \u2221";
                IsFlyoutMenuVisible(false);
                // BuildGraphViewGrid sets graphControlGrid.IsVisible to false while rebuilding.
                // The visibility lines after it are therefore what show the graph controls; moving
                // them above this call would leave the strip hidden.
                BuildGraphViewGrid();
                canvasView.IsVisible = false;
                graphControlGrid.IsVisible = true;
                graphView.IsVisible = true;
                graphView.InvalidateSurface();
                panelGrid.IsVisible = false;
                graphControlGrid.IsVisible = true;

                // Puts the angle label and picker back into columns 1 and 2 of graphControlGrid.
                // These are the cells PopulateGraphConfigGrid uses, sized by
                // CreateGraphControlGrid from the "Speaker base" sample and the spinner width.
                graphControlGrid.Children.Add(_lsAngleLabel, 1, 0);
                graphControlGrid.Children.Add(_lsAnglePicker, 2, 0);
                CreateMicConfigGrid();
                FillManualLayout();
            };

            // Gives the flyout menu the same base size computed by SetBaseFontSize, so its text
            // matches the rest of the page.
            _flyoutMenu.ChangeFontSize(_baseFontSize);

            UpdateUIFontSizes();
            // Assigned after the first build. Later rebuilds mutate this grid in place, so Content
            // never needs to be set again.
            Content = _mainLayoutGrid;
        }
        //Set base font size for text
        protected override void SetBaseFontSize()
        {
            // Starts from the platform's Small named size for a Label and then subtracts a fixed
            // amount depending on screen height. For example, a Small size of 14 becomes 7.5 on a
            // screen under 700 high and 9.4 otherwise.
            _baseFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            // Screens shorter than 700 get a smaller font but a larger row-height factor (2.0
            // instead of 1.9), which leaves more room around each line of text.
            if (_heightMain < 700)
            {
                _baseFontSize = _baseFontSize - 6.5;
                // The row height is derived from the measured height of a sample string at the
                // reduced font size. If the text measures 12 high, _gridRowHeight becomes 24 here,
                // or 22.8 in the other branch.
                Size textSize = TextUtils.GetTextSize("test", 200, _baseFontSize, null);
                _gridRowHeight = textSize.Height * 2.0;
            }
            else
            {
                _baseFontSize = _baseFontSize - 4.6;
                Size textSize = TextUtils.GetTextSize("test", 200, _baseFontSize, null);
                _gridRowHeight = textSize.Height * 1.9;
            }
        }

        //Set layout up for source view
        protected override void BuildSourceViewGrid()
        {
            // Read by CreateMicConfigGrid and FillManualLayout to choose the source-view
            // arrangement of the mic controls.
            _isSourceView = true;
            // Worked example: with _gridRowHeight at 28.5 on a screen 2000 high, the top row is
            // 28.5 × 2.3 = 65.55.
            _topPanelHeight = _heightMain < 700 ? _gridRowHeight * 2.4 : _gridRowHeight * 2.3;
            // Continuing the example with a density of 2.5: 2000 / 2.5 = 800, and 800 − 65.55 =
            // 734.45 for the right column.
            _sourceViewWidth = (_heightMain/_densityMain) - _topPanelHeight;

            // All three collections are cleared so the method can be called again on every switch
            // to the source view without stacking duplicate rows, columns or children.
            _mainLayoutGrid.RowDefinitions.Clear();
            _mainLayoutGrid.ColumnDefinitions.Clear();
            _mainLayoutGrid.Children.Clear();

            // Create top row
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_topPanelHeight, GridUnitType.Absolute),
            });

            // Row 1 is one row height tall and holds perceivedViewPanelGrid.
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
            });
            // Row 2 is the only star row, so perceivedViewGrid takes whatever height the fixed
            // rows leave.
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });
            // Row 3 is one row height tall and holds micConfigPanelGrid.
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
            });
            // Row 4 is eight row heights tall and holds micConfigGrid. In the source view that
            // grid has four fixed rows and five star rows, so the stars share the remaining four
            // row heights (0.8 row height each).
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight * 8, GridUnitType.Absolute),
            });

            // Create columns
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // Left column
            // Two equal star columns split the width left over by the fixed right column. The
            // left-hand widgets span both columns.
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // Left column
            // The right column is fixed at _sourceViewWidth and holds the canvas (or the graph)
            // over rows 1 to 4.
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_sourceViewWidth, GridUnitType.Absolute) }); // Right column

           
            // Add views to respective rows and columns
            _mainLayoutGrid.Children.Add(_topPanel, 0, 0); // Top panel
            _mainLayoutGrid.Children.Add(perceivedViewPanelGrid, 0, 1); // Pos Panel
            _mainLayoutGrid.Children.Add(perceivedViewGrid, 0, 2); // Pos view
            // canvasView and graphView are placed in the same cell at column 2, row 1. Only their
            // IsVisible flags decide which one is shown.
            _mainLayoutGrid.Children.Add(canvasView, 2, 1); //Space View

            _mainLayoutGrid.Children.Add(micConfigPanelGrid, 0, 3); //Mic Panel Grid
            _mainLayoutGrid.Children.Add(micConfigGrid, 0, 4); //Mic config Grid

            _mainLayoutGrid.Children.Add(graphView, 2, 1);

            // Set the column span for the top panel
            Grid.SetColumnSpan(_topPanel, 3);
            // Both right-hand views span rows 1 through 4, which is the full height below the top
            // row.
            Grid.SetRowSpan(canvasView, 4);
            Grid.SetRowSpan(graphView, 4);
            Grid.SetColumnSpan(perceivedViewGrid, 2);
            Grid.SetColumnSpan(perceivedViewPanelGrid, 2);
            Grid.SetColumnSpan(micConfigPanelGrid, 2);
            Grid.SetColumnSpan(micConfigGrid, 2);

            // This inner grid sits in row 0 on top of _topPanel and holds the menu buttons and the
            // control strip.
            Grid controlPanelMainGrid = new Grid //Top Grid in full screen view
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
            };
            // Create the row definitions
            controlPanelMainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });
            // A fixed middle row between two star rows centres the control strip vertically within
            // the top row.
            controlPanelMainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
            });
            controlPanelMainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });


            // Create the column definitions
            controlPanelMainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(_topPanelHeight, GridUnitType.Absolute),
            });
            // The first column is a square of the top-row height for the menu buttons. The middle
            // column is a star column for the control strip, and the right column is half that
            // square.
            controlPanelMainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });
            controlPanelMainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(_topPanelHeight * .5, GridUnitType.Absolute),
            });
            // Add hamburger and close button
            controlPanelMainGrid.Children.Add(_hamburgerButton, 0, 0);
            // The hamburger and close buttons overlap in the same cell and span all three rows.
            // Which one is seen depends on their visibility.
            controlPanelMainGrid.Children.Add(_closeButton, 0, 0);
            Grid.SetRowSpan(_hamburgerButton, 3);
            Grid.SetRowSpan(_closeButton, 3);

            // Add UI elements to their respective rows and columns
            controlPanelMainGrid.Children.Add(panelGrid, 1, 1); // Main panel in the middle of the fullscreen Grid
            // panelGrid and graphControlGrid share the middle cell. The flyout click handlers show
            // one and hide the other.
            controlPanelMainGrid.Children.Add(graphControlGrid, 1, 1); // Main panel in the middle of the fullscreen Grid
            // Hidden during the build so the source controls show. OnGraphClick sets it to visible
            // again after calling BuildGraphViewGrid.
            graphControlGrid.IsVisible = false;

            // Add fullscreen panel to the main grid
            _mainLayoutGrid.Children.Add(controlPanelMainGrid, 0, 0);
            Grid.SetColumnSpan(controlPanelMainGrid, 3);

            // Add overlay
            _mainLayoutGrid.Children.Add(_overlay, 0, 0); // Overlay covers the whole grid
            Grid.SetRowSpan(_overlay, 5);
            Grid.SetColumnSpan(_overlay, 3);

            // Add flyout menu
            _mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1); // cover two rows
            Grid.SetRowSpan(_flyoutMenu, 2);
        }

        //Set layout up for graph view
        protected override void BuildGraphViewGrid()
        {
            // Cleared so that CreateMicConfigGrid and FillManualLayout choose the graph-view
            // arrangement.
            _isSourceView = false;
            // The width of this sample string drives both fixed left columns below.
            double spacingLabelWidth = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize, null).Width;
            _topPanelHeight = _heightMain < 700 ? _gridRowHeight * 2.4 : _gridRowHeight * 2.3;
            _sourceViewWidth = (_heightMain / _densityMain) - _topPanelHeight;

            // The perceived-position widgets and the canvas are not added back, so they are absent
            // from this view rather than just hidden.
            _mainLayoutGrid.RowDefinitions.Clear();
            _mainLayoutGrid.ColumnDefinitions.Clear();
            _mainLayoutGrid.Children.Clear();

            // Create top row
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_topPanelHeight, GridUnitType.Absolute),
            });

            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
            });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
            });
            // Six row heights instead of eight. Here micConfigGrid spans rows 2 to 4, so it gets
            // the star row plus one fixed row plus these six row heights.
            _mainLayoutGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight * 6, GridUnitType.Absolute),
            });

            // Create columns
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingLabelWidth * 3.4, GridUnitType.Absolute) });
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingLabelWidth * 1.1, GridUnitType.Absolute) });
            _mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            // Add views to respective rows and columns
            _mainLayoutGrid.Children.Add(_topPanel, 0, 0); // Top panel
            // The mic panel moves up to row 1, and the mic controls start at row 2, directly under
            // it.
            _mainLayoutGrid.Children.Add(micConfigPanelGrid, 0, 1);
            _mainLayoutGrid.Children.Add(micConfigGrid, 0, 2);
            // The graph fills the star column from row 1 to the bottom.
            _mainLayoutGrid.Children.Add(graphView, 2, 1);

            // Set the column span for the elements
            Grid.SetColumnSpan(_topPanel, 3);
            Grid.SetRowSpan(graphView, 4);
            // micConfigGrid spans rows 2 to 4 to hold the 20-row graph layout built by
            // CreateMicConfigGrid.
            Grid.SetRowSpan(micConfigGrid, 3);
            Grid.SetColumnSpan(micConfigPanelGrid, 2);
            Grid.SetColumnSpan(micConfigGrid, 2);

            Grid controlPanelMainGrid = new Grid //Top Grid in full screen view
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
            };
            // Create the row definitions
            controlPanelMainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });
            controlPanelMainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
            });
            controlPanelMainGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });

            // Create the column definitions
            controlPanelMainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(_topPanelHeight * 1.7, GridUnitType.Absolute),
            });
            controlPanelMainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });
            controlPanelMainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(_topPanelHeight * .5, GridUnitType.Absolute),
            });
            // Add hamburger and close button
            controlPanelMainGrid.Children.Add(_hamburgerButton, 0, 0);
            controlPanelMainGrid.Children.Add(_closeButton, 0, 0);
            Grid.SetRowSpan(_hamburgerButton, 3);
            Grid.SetRowSpan(_closeButton, 3);

            // Add UI elements to their respective rows and columns
            controlPanelMainGrid.Children.Add(panelGrid, 1, 1); // Main panel in the middle of the fullscreen Grid
            controlPanelMainGrid.Children.Add(graphControlGrid, 1, 1); // Main panel in the middle of the fullscreen Grid
            // Hidden here as in the source build. OnGraphClick shows it again after this method
            // returns.
            graphControlGrid.IsVisible = false;

            // Add fullscreen panel to the main grid
            _mainLayoutGrid.Children.Add(controlPanelMainGrid, 0, 0);
            Grid.SetColumnSpan(controlPanelMainGrid, 3);

            // Add overlay
            _mainLayoutGrid.Children.Add(_overlay, 0, 0); // Overlay covers the whole grid
            Grid.SetRowSpan(_overlay, 5);
            Grid.SetColumnSpan(_overlay, 3);

            // Add flyout menu
            _mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1); // cover two rows
            Grid.SetRowSpan(_flyoutMenu, 2);
        }

        //Create Grids for source view
        protected override void CreatePerceivedViewGrid()
        {
            //Clear children and rows/columns for perceived view grids

            perceivedViewPanelGrid.Children.Clear();
            // Definitions are reset each time, so the column set can change between manual mode
            // (ten columns) and auto mode (three columns).
            perceivedViewPanelGrid.ColumnDefinitions.Clear();
            perceivedViewPanelGrid.RowDefinitions.Clear();

            //Calculate heights/widths for each item in column/row definitions
            string max_perceived_pos;
            string ictd;
            // Samples with fewer asterisks are measured on small-resolution screens. Because the
            // '*' characters count toward the measured width, this makes the label columns
            // narrower.
            if (App.IsSmallResolution)
            {
                max_perceived_pos = "*Position*";
                ictd = "*ICTD*";
            }
            else
            {
                max_perceived_pos = "***Position***";
                ictd = "***ICTD***";
            }

            // All widths come from measuring sample strings at _baseFontSize. Picker columns add
            // 20 to the measured width.
            double perceivedWidth = TextUtils.GetTextSize("*-10.9*ms", 200, _baseFontSize, null).Width;
            double autoAngleWidth = TextUtils.GetTextSize("*90**", 200, _baseFontSize, null).Width + 20;
            double headAngleWidth = TextUtils.GetTextSize("*Base*\u2221*", 200, _baseFontSize, null).Width;
            double mpPosLabelWidth = TextUtils.GetTextSize(max_perceived_pos, 200, _baseFontSize, null).Width;
            double ictdLabelWidth = TextUtils.GetTextSize(ictd, 200, _baseFontSize, null).Width;
            double maxPerceivedPosLabel = TextUtils.GetTextSize("***Max*perceived*position***", 200, _baseFontSize, null).Width;

            // Manual layout: angle caption and picker, a star gap, a position label and value, and
            // two label/value pairs, followed by a 2-unit spacer at the right edge.
            if (!_isAuto)
            {
                // Columns 0 and 1 take the angle label and picker, which OnSourceClick re-adds at
                // these positions.
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(headAngleWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(autoAngleWidth, GridUnitType.Absolute) });
                // This star column absorbs any spare width, which pushes the value columns to the
                // right.
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(mpPosLabelWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(perceivedWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ictdLabelWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(perceivedWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(ictdLabelWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(perceivedWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Absolute) });
            }
            else
            {
                // Auto layout: a wide label column for the "Max perceived position" sample, a
                // value column, and a star column for the rest.
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(maxPerceivedPosLabel, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(perceivedWidth, GridUnitType.Absolute) });
                perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            //Populate grids
            perceivedViewGrid.Children.Add(outputView, 0, 0);
            PopulatePerceivedPosPanel();
        }
        /// <summary>
        /// Only resets and redefines the rows and columns of the two mic grids. The controls are
        /// added afterwards by FillManualLayout, FillAutoLayout or FillMicLayout.
        /// </summary>
        protected override void CreateMicConfigGrid()
        {
            //Clear children and rows/columns for mic config grids
            micConfigGrid.Children.Clear();
            micConfigGrid.ColumnDefinitions.Clear();
            micConfigGrid.RowDefinitions.Clear();

            micConfigPanelGrid.Children.Clear();
            micConfigPanelGrid.RowDefinitions.Clear();
            micConfigPanelGrid.ColumnDefinitions.Clear();

            // _isSourceView comes from the most recent Build call. That is why both click handlers
            // call their Build method before this one.
            if (_isSourceView)
            {
                //Prepping rows/columns for second row/column range definitions

                //Rows
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });
                //Mic spacing row start

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });
                //Mic spacing row end

                //Angle between mics row start
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                //Angle between mics row end

                //Mic rotation row start
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                //Mic rotation row end  

                //Left Pattern row start
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });


                // Each switch column is the measured width of its sample text plus 20.
                Size textWidth = TextUtils.GetTextSize("*Auto*pitch*", 200, _baseFontSize, null);
                double autoPitchWidth = textWidth.Width + 20;
                textWidth = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize, null);
                double largeSetupWidth = textWidth.Width + 20;
                textWidth = TextUtils.GetTextSize("*Auto*mode*", 200, _baseFontSize, null);
                double autoModeWidth = textWidth.Width + 20;
                // Panel columns: 0 is a star column for the preset picker, 1 is a square of one
                // row height for the save and delete buttons, and 2 to 4 hold the auto-pitch,
                // large-setup and auto-mode switches. FillManualLayout and FillAutoLayout rely on
                // these indices.
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(autoPitchWidth, GridUnitType.Absolute) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(largeSetupWidth, GridUnitType.Absolute) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(autoModeWidth, GridUnitType.Absolute) });
            }
            else
            {
                //Rows
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                //Mic spacing row start
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });
                //Mic spacing row end

                //Angle between mics row start
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                //Angle between mics row end

                //Mic rotation row start
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });
                //Mic rotation row end  

                //Left Pattern row start
                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star),
                });

                micConfigGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(_gridRowHeight, GridUnitType.Absolute),
                });

                //Left Pattern row end 

                //Preset Picker Grid
                Size textWidth = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize, null);
                double largeSetupWidth = textWidth.Width + 20;
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
                micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(largeSetupWidth, GridUnitType.Absolute) });
            }

        }
        //Layouts for manual mode
        protected override void FillManualLayout()
        {
            // Picks the row arrangement matching the rows that CreateMicConfigGrid defined for the
            // same _isSourceView value.
            if (_isSourceView)
            {
                micConfigPanelGrid.Children.Add(_presetPicker, 0, 0);
                micConfigPanelGrid.Children.Add(_savePresetButton, 1, 0);
                // The save and delete buttons occupy the same cell and overlap.
                micConfigPanelGrid.Children.Add(_deletePresetButton, 1, 0);
                micConfigPanelGrid.Children.Add(_isAutoPitchSwitch, 2, 0);
                micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 3, 0);
                micConfigPanelGrid.Children.Add(_isAutoModeSwitch, 4, 0);

                // The step buttons get square columns one row height wide.
                double horizontalButtonWidth = _gridRowHeight;

                // Cleared here as well, so filling the grid more than once does not stack row
                // grids.
                micConfigGrid.Children.Clear();

                //Create mic spacing
                Grid micSpacing = new Grid
                {

                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                // The same label and picker widths are used for every row grid, so the label,
                // slider and picker columns line up across rows.
                double sliderLabelWidth = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize, null).Width;
                double valuePickerWidth = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize, null).Width + 20;
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(sliderLabelWidth, GridUnitType.Absolute) });
                // Columns 1 and 5 stay empty and act as one-row-height gaps between the caption
                // and the minus button, and between the plus button and the value picker.
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });

                micSpacing.Children.Add(_micSpacingLabel, 0, 0);
                // The minus button is in column 2, the slider fills star column 3, the plus button
                // is in column 4, and the value picker is in column 6.
                micSpacing.Children.Add(_spacingDec, 2, 0);
                micSpacing.Children.Add(_micSpacingSlider, 3, 0);
                micSpacing.Children.Add(_spacingInc, 4, 0);
                micSpacing.Children.Add(_micSpacingPicker, 6, 0);

                //Create angle between mic spacing
                Grid angleBetweenMic = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(sliderLabelWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });

                angleBetweenMic.Children.Add(_angleBetweenMicLabel, 0, 0);
                angleBetweenMic.Children.Add(_angleBetweenMicDec, 2, 0);
                angleBetweenMic.Children.Add(_angleBetweenMicSlider, 3, 0);
                angleBetweenMic.Children.Add(_angleBetweenMicInc, 4, 0);
                angleBetweenMic.Children.Add(_angleBetweenMicPicker, 6, 0);

                //Create mic rotation
                Grid micRotation = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(sliderLabelWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });


                micRotation.Children.Add(_micRotationLabel, 0, 0);
                micRotation.Children.Add(_micRotationDec, 2, 0);
                micRotation.Children.Add(_micRotationSlider, 3, 0);
                micRotation.Children.Add(_micRotationInc, 4, 0);
                micRotation.Children.Add(_micRotationPicker, 6, 0);

                //Create left mic pattern row
                double rightPatternWidth = TextUtils.GetTextSize("*Right*pattern*", 200, _baseFontSize, null).Width;
                double leftPatternPickerWidth = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize, null).Width + 20;
                Grid leftPattern = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                // Star columns on both sides centre the caption and picker horizontally.
                leftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                leftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(rightPatternWidth, GridUnitType.Absolute) });
                leftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(leftPatternPickerWidth, GridUnitType.Absolute) });
                leftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                leftPattern.Children.Add(_leftPatternLabel, 1, 0);
                leftPattern.Children.Add(_leftPatternPicker, 2, 0);

                //Populate grid
                micConfigGrid.Children.Add(micSpacing, 0, 1);
                micConfigGrid.Children.Add(angleBetweenMic, 0, 3);
                micConfigGrid.Children.Add(micRotation, 0, 5);
                micConfigGrid.Children.Add(leftPattern, 0, 7);

            }
            else //Graph view
            {
                // Graph-view panel: the preset picker, the overlapping save and delete buttons,
                // and the large-setup switch in the three columns that CreateMicConfigGrid defines
                // for this view.
                micConfigPanelGrid.Children.Add(_presetPicker, 0, 0);
                micConfigPanelGrid.Children.Add(_savePresetButton, 1, 0);
                micConfigPanelGrid.Children.Add(_deletePresetButton, 1, 0);
                micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 2, 0);

                double horizontalButtonWidth = _gridRowHeight;

                micConfigGrid.Children.Clear();

                //Create UI stuff

                //Create mic spacing
                Grid micSpacing = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                double valuePickerWidth = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize, null).Width + 20;
                // No caption column here, because the captions get rows of their own. The columns
                // are minus button, slider, plus button, an empty one-row-height gap, and the
                // value picker.
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });

                micSpacing.Children.Add(_spacingDec, 0, 0);
                micSpacing.Children.Add(_micSpacingSlider, 1, 0);
                micSpacing.Children.Add(_spacingInc, 2, 0);
                micSpacing.Children.Add(_micSpacingPicker, 4, 0);

                //Create angle between mic spacing
                Grid angleBetweenMic = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                angleBetweenMic.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });

                angleBetweenMic.Children.Add(_angleBetweenMicDec, 0, 0);
                angleBetweenMic.Children.Add(_angleBetweenMicSlider, 1, 0);
                angleBetweenMic.Children.Add(_angleBetweenMicInc, 2, 0);
                angleBetweenMic.Children.Add(_angleBetweenMicPicker, 4, 0);

                //Create mic rotation
                Grid micRotation = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
                micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });


                micRotation.Children.Add(_micRotationDec, 0, 0);
                micRotation.Children.Add(_micRotationSlider, 1, 0);
                micRotation.Children.Add(_micRotationInc, 2, 0);
                micRotation.Children.Add(_micRotationPicker, 4, 0);

                double leftPatternPickerWidth = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize, null).Width + 20;
                Grid leftPattern = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                // Two star columns centre the pattern picker. Its caption is placed on the row
                // above instead of beside it.
                leftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                leftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(leftPatternPickerWidth, GridUnitType.Absolute) });
                leftPattern.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                leftPattern.Children.Add(_leftPatternPicker, 1, 0);

                //Populate grid
                micConfigGrid.Children.Add(_micSpacingLabel, 0, 1);
                micConfigGrid.Children.Add(micSpacing, 0, 3);
                micConfigGrid.Children.Add(_angleBetweenMicLabel, 0, 5);
                micConfigGrid.Children.Add(angleBetweenMic, 0, 7);
                micConfigGrid.Children.Add(_micRotationLabel, 0, 9);
                micConfigGrid.Children.Add(micRotation, 0, 11);
                micConfigGrid.Children.Add(_leftPatternLabel, 0, 15);
                micConfigGrid.Children.Add(leftPattern, 0, 17);

            }

        }

        //Layouts for auto mode
        protected override void FillAutoLayout()
        {
            // Uses columns 2 to 4, which exist in the five-column panel defined for the source
            // view. The preset picker and its buttons are not placed in auto mode.
            micConfigPanelGrid.Children.Add(_isAutoPitchSwitch, 2, 0);
            micConfigPanelGrid.Children.Add(_isLargeSetupSwitch, 3, 0);
            micConfigPanelGrid.Children.Add(_isAutoModeSwitch, 4, 0);

            // Cleared before adding, so any row grids from an earlier fill are removed first.
            double horizontalButtonWidth = _gridRowHeight;
            micConfigGrid.Children.Clear();

            //Create UI stuff
            Grid xyAbSpacing = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
            };

            // Caption column width for the XY/AB and rotation rows, measured from its own sample
            // text.
            double distanceLabelWidth = TextUtils.GetTextSize("**XY/AB**", 200, _baseFontSize, null).Width;
            double valuePickerWidth = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize, null).Width + 20;
            // Measured here but used as the value-column width in autoValuesGrid below.
            double xySpinnerWidth = TextUtils.GetTextSize("*100.99*m", 200, _baseFontSize, null).Width;
            xyAbSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(distanceLabelWidth, GridUnitType.Absolute) });
            xyAbSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            xyAbSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            xyAbSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            xyAbSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            xyAbSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            xyAbSpacing.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });

            xyAbSpacing.Children.Add(_xyAbLabel, 0, 0);
            xyAbSpacing.Children.Add(_xyDec, 2, 0);
            xyAbSpacing.Children.Add(_xyAbSlider, 3, 0);
            xyAbSpacing.Children.Add(_xyInc, 4, 0);
            xyAbSpacing.Children.Add(_xyAbPicker, 6, 0);

            Grid micRotation = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
            };

            micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(distanceLabelWidth, GridUnitType.Absolute) });
            micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(horizontalButtonWidth, GridUnitType.Absolute) });
            micRotation.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(valuePickerWidth, GridUnitType.Absolute) });

            micRotation.Children.Add(_micRotationLabel, 0, 0);
            micRotation.Children.Add(_micRotationDec, 2, 0);
            micRotation.Children.Add(_micRotationSlider, 3, 0);
            micRotation.Children.Add(_micRotationInc, 4, 0);
            micRotation.Children.Add(_micRotationPicker, 6, 0);
            // The rotation picker and _micRotationValLabel share column 6. The visibility flags
            // below decide which one is shown.
            micRotation.Children.Add(_micRotationValLabel, 6, 0);

            

            // With auto pitch off, the slider, step buttons and picker are editable. With it on,
            // they are hidden and only the read-only value label is shown in column 6.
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

            Grid autoValuesGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
            };

            double spacingLabelWidth = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize, null).Width;
            double micSpacingLabel = TextUtils.GetTextSize("***Mic*****", 200, _baseFontSize, null).Width;
            double recThresholdLabel = TextUtils.GetTextSize("**Recording****", 200, _baseFontSize, null).Width;
            // Three caption/value pairs (mic spacing, mic rotation, SRA) separated by two star
            // columns that split the spare width.
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingLabelWidth, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(xySpinnerWidth, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(micSpacingLabel, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(xySpinnerWidth, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(recThresholdLabel, GridUnitType.Absolute) });
            autoValuesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(xySpinnerWidth, GridUnitType.Absolute) });

            autoValuesGrid.Children.Add(_micSpacingLabelAuto, 0, 0);
            autoValuesGrid.Children.Add(_micSpacingValueAuto, 1, 0);
            autoValuesGrid.Children.Add(_micRotationLabelAuto, 3, 0);
            autoValuesGrid.Children.Add(_micRotationValueAuto, 4, 0);
            autoValuesGrid.Children.Add(_SRALabel, 6, 0);
            autoValuesGrid.Children.Add(_SRAValue, 7, 0);

            // The rows go into fixed rows 1, 3 and 7 of the nine-row source layout, so fixed row 5
            // stays empty between the rotation row and the values row.
            micConfigGrid.Children.Add(xyAbSpacing, 0, 1);
            micConfigGrid.Children.Add(micRotation, 0, 3);
            micConfigGrid.Children.Add(autoValuesGrid, 0, 7);
        }

        //Control Panel 

        protected override void CreateControlPanelGrid()
        {
            //Calculate heights/widths for each item in column definitions

            double srcSpinnerWidth = TextUtils.GetTextSize("*10*", 200, _baseFontSize, null).Width + 20;
            // Picker columns are the measured sample width plus 20.
            double firstSrcPickerWidth = TextUtils.GetTextSize("*-180**", 200, _baseFontSize, null).Width + 20;
            string m_sourceNoLabel;
            string m_selSourceLabel;
            string m_distLabel;
            string m_azimuthalLabel;
            string m_heightLabel;
            string m_graphViewLabel;
            // Shorter samples are used on small-resolution screens, giving narrower caption
            // columns.
            if (App.IsSmallResolution)
            {
                m_sourceNoLabel = "*Source*n.*";
                m_selSourceLabel = "*Sel.*source*";
                m_distLabel = "*Distance*";
                m_azimuthalLabel = "*Azimuth*";
                m_heightLabel = "*Height*";
                m_graphViewLabel = "*View*";
            }
            else
            {
                m_sourceNoLabel = "***Source*n.***";
                m_selSourceLabel = "***Sel.*source***";
                m_distLabel = "***Distance***";
                m_azimuthalLabel = "***Azimuth***";
                m_heightLabel = "***Height***";
                m_graphViewLabel = "***View***";
            }
            // These two captions are measured with 400 as the second argument, where the other
            // measurements pass 200.
            double srcNoLabelWidth = TextUtils.GetTextSize(m_sourceNoLabel, 400, _baseFontSize, null).Width;
            double selSrcLabelWidth = TextUtils.GetTextSize(m_selSourceLabel, 400, _baseFontSize, null).Width;
            double distLabelWidth = TextUtils.GetTextSize(m_distLabel, 200, _baseFontSize, null).Width;
            double azimuthalLabelWidth = TextUtils.GetTextSize(m_azimuthalLabel, 200, _baseFontSize, null).Width;
            double heightLabelWidth = TextUtils.GetTextSize(m_heightLabel, 200, _baseFontSize, null).Width;
            double graphViewLabelWidth = TextUtils.GetTextSize(m_graphViewLabel, 200, _baseFontSize, null).Width;

            // Columns are appended without clearing first, so this expects panelGrid to start with
            // no column definitions.
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(srcNoLabelWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(srcSpinnerWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(selSrcLabelWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(srcSpinnerWidth, GridUnitType.Absolute) });
            // Star column 4 has no child. It separates the source-number and selection pickers
            // from the distance, azimuth, height and view pairs.
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(distLabelWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(firstSrcPickerWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(azimuthalLabelWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(firstSrcPickerWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(heightLabelWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(firstSrcPickerWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(graphViewLabelWidth, GridUnitType.Absolute) });
            panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(firstSrcPickerWidth, GridUnitType.Absolute) });

            //Populate panelGrid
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

        //Create graph config grid panel
        protected override void CreateGraphControlGrid()
        {
            //Calculate heights/widths for each item in column definitions
            double spinnerWidth = TextUtils.GetTextSize("*10.9**", 200, _baseFontSize, null).Width + 22;
            double lsAngleWidth = TextUtils.GetTextSize("*Loc.*Curve*", 200, _baseFontSize, null).Width + 20;
            double speakerBaseWidth = TextUtils.GetTextSize("*Speaker base****", 200, _baseFontSize, null).Width;
            string m_srcHeight;
            string m_micHeight;
            string m_distLabel;
            string m_graphViewLabel;
            if (App.IsSmallResolution)
            {
                m_srcHeight = "**Height*";
                m_micHeight = "**Height**";
                m_distLabel = "*Distance*";
                m_graphViewLabel = "*Graph*";
            }
            else
            {
                m_srcHeight = "**Src Height**";
                m_micHeight = "**Mic Height**";
                m_distLabel = "****Src Dist.****";
                m_graphViewLabel = "***Graph***";
            }
            double srcHeightWidth = TextUtils.GetTextSize(m_srcHeight, 200, _baseFontSize, null).Width;
            double micHeightWidth = TextUtils.GetTextSize(m_micHeight, 200, _baseFontSize, null).Width;
            double distWidth = TextUtils.GetTextSize(m_distLabel, 200, _baseFontSize, null).Width;
            double graphWidth = TextUtils.GetTextSize(m_graphViewLabel, 200, _baseFontSize, null).Width;

            // Leading star column 0 stays empty and pushes the controls to the right. Like
            // CreateControlPanelGrid, this method appends columns without clearing.
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(speakerBaseWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spinnerWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(distWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spinnerWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(srcHeightWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spinnerWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(micHeightWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spinnerWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(graphWidth, GridUnitType.Absolute) });
            graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lsAngleWidth, GridUnitType.Absolute) });
            // Children are placed right after their columns are defined.
            PopulateGraphConfigGrid();
        }

        //Grid for loc curve / distance / source height / mic height
        protected override void PopulateGraphConfigGrid()
        {
            //Populate graph control grid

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
