/*
 * Builds a portrait tablet page that rebuilds one main grid in two arrangements. In the source
 * view, a canvas sits beside the graph and the mic and perceived-position panels fill the bottom
 * rows. In the graph view, the graph fills the right side and the mic controls run down a left
 * column. Flyout menu clicks pick the arrangement: each handler calls a Build…Grid method, which
 * sets _isSourceView and re-places the shared controls, then reapplies visibility and calls
 * CreateMicConfigGrid, CreateGraphControlGrid and a fill method. Those later methods branch on
 * _isSourceView, so they must run after the build step. Row and column sizes come from
 * _gridRowHeight and from measured widths of sample strings at _baseFontSize, so SetBaseFontSize
 * has to run before any grid is built.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Linq;
using Uniforms.Misc;
using Xamarin.Forms;
using static SkiaSharp.Views.Forms.SKCanvasView;

namespace MARRS
{
  /// <summary>
  /// Portrait Tablet Version (Tall version meaning there's room so the top portion can be above all else)
  /// This is more complex because it can switch between the source view and the graph view
  /// </summary>
  public class MainPageTabletTall : MainPageComponents
  {
    //dimensions and util
    private double _topPanelHeight;
    /// <summary>
    /// Width of the third main-grid column in the source view, worked out from the screen height in
    /// BuildSourceViewGrid; BuildGraphViewGrid recomputes it too, but that layout sizes its columns
    /// from measured text. _topPanelHeight above holds the height of row 0, which is 1.35 row
    /// heights in the source view and 1.5 in the graph view.
    /// </summary>
    private double _sourceViewWidth;
    /// <summary>
    /// Raw width, height and density passed to the constructor; _heightMain / _densityMain gives
    /// the height in layout units used for the source-view column width.
    /// </summary>
    protected double _widthMain;
    protected double _heightMain;
    protected double _densityMain;

    /// <summary>
    /// Stores the screen metrics, sizes the fonts, builds the source view, wires the two flyout
    /// handlers and sets Content last, so the page opens in the source view.
    /// </summary>
    public MainPageTabletTall(double width, double height, double density)       
    {
      _widthMain = width;
      _heightMain = height;
      _densityMain = density;
      
      // Must run before BuildSourceViewGrid because the fixed rows and the top bar height are
      // multiples of _gridRowHeight, which is set here.
      SetBaseFontSize();

      _mainLayoutGrid = new Grid { RowSpacing = 2, ColumnSpacing = 2 };
      BuildSourceViewGrid();
      // BuildSourceViewGrid ends by hiding graphControlGrid, so it is shown again here. It gets
      // the solid base background it uses when it sits in a main-grid row rather than in the top
      // bar.
      this.graphControlGrid.IsVisible = true;
      this.graphControlGrid.BackgroundColor = AppColors.baseColor;
      this.graphView.IsVisible = true;

      //NOTE: Event handlers
      _flyoutMenu.OnSourceClick += (s, e) =>
      {
        // Closes the flyout before the layout is torn down and rebuilt.
        this.IsFlyoutMenuVisible(false);
        // Rebuilding clears every child from the main grid and places them again. It also sets
        // _isSourceView to true, which the Create and Fill calls below branch on.
        BuildSourceViewGrid();
        // The graph handler hides the canvas, so it is shown again here, and InvalidateSurface
        // forces a redraw at its new size.
        this.canvasView.IsVisible = true;
        this.canvasView.InvalidateSurface();
        // Shown again because BuildSourceViewGrid hides it at its end; without this line the
        // distance and height pickers stay invisible.
        this.graphControlGrid.IsVisible = true;
        this.graphControlGrid.BackgroundColor = AppColors.baseColor;
        // panelGrid is hidden in the graph view; here it takes back the top bar's middle cell.
        this.panelGrid.IsVisible = true;

        // In the graph view, the loudspeaker-angle label and picker sit in graphControlGrid. In
        // manual source view they go back into columns 0 and 1 of perceivedViewPanelGrid, which
        // CreatePerceivedViewGrid sizes for a label and a picker when not in auto mode. In auto
        // mode that panel has only three columns and the pair is not added.
        if (!_isAuto)
        {
          perceivedViewPanelGrid.Children.Add(_lsAngleLabel, 0, 0);
          perceivedViewPanelGrid.Children.Add(_lsAnglePicker, 1, 0);
        }

        // Order matters. CreateMicConfigGrid clears both mic grids and defines their rows and
        // columns for the current view, and CreateGraphControlGrid rebuilds the graph controls for
        // the source-view column set. Only then is FillMicLayout called to put controls into the
        // fresh grids.
        CreateMicConfigGrid();
        CreateGraphControlGrid();
        FillMicLayout();
      };

      _flyoutMenu.OnGraphClick += (s, e) =>
      {
        // The graph view is filled with FillManualLayout only, so auto mode is switched off
        // through its switch before the rebuild.
        if (_isAuto)
        {
          _isAutoModeSwitch.IsToggled = false;
        }
        this.IsFlyoutMenuVisible(false);

        // Sets _isSourceView to false and moves graphControlGrid into the top bar, into the same
        // cell as panelGrid.
        BuildGraphViewGrid();

        // The source canvas has no cell in this layout and is hidden.
        this.canvasView.IsVisible = false;
        // Transparent because the graph controls now sit on the top bar instead of in a main-grid
        // row.
        this.graphControlGrid.BackgroundColor = Color.Transparent;
        this.graphView.InvalidateSurface();
        // panelGrid and graphControlGrid share the top bar cell (1,1); hiding one and showing the
        // other swaps the source pickers for the graph pickers.
        this.panelGrid.IsVisible = false;
        this.graphControlGrid.IsVisible = true;


        // Same order as the source handler, but FillManualLayout is called directly. The graph
        // view therefore always gets the manual mic controls, with each label on its own row.
        CreateMicConfigGrid();
        CreateGraphControlGrid();
        FillManualLayout();

      };

      // The flyout menu gets the same base font size as the page.
      _flyoutMenu.ChangeFontSize(this._baseFontSize);

      //NOTE: MUST CALL at bottom or formatting will get messed up!
      UpdateUIFontSizes();
      this.IsDouble = true;
      // Content is assigned last, once the main grid holds its full source-view layout.
      Content = _mainLayoutGrid; 
    }

    /// <summary>
    /// Takes the platform's Medium label size minus 2 as the base font, then sets the standard row
    /// height to 1.85 times the measured height of one line of text at that size. Example: Medium
    /// 18 gives a base of 16; if a line measures 20 high, rows are 37 high. Every fixed row, the
    /// top bar and the square button columns scale from this value.
    /// </summary>
    protected override void SetBaseFontSize()
    {
      _baseFontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
      _baseFontSize = _baseFontSize - 2;
      var textStandard = TextUtils.GetTextSize("test", 200, _baseFontSize);

      _gridRowHeight = textStandard.Height * 1.85;
    }

    /// <summary>
    /// Lays out the source view on a grid of 6 rows and 3 columns. The top bar is in row 0. The
    /// graph controls are in row 1 and the graph in rows 2–3, over the two left star columns. The
    /// canvas is in the fixed right column across rows 1–3, and the mic and perceived-position
    /// panels fill rows 4–5. All rows, columns and children are cleared first, so calling it again
    /// gives the same layout.
    /// </summary>
    protected override void BuildSourceViewGrid()
    {
      this._isSourceView = true;
      // Top bar is 1.35 row heights here and 1.5 in the graph view.
      _topPanelHeight = this._gridRowHeight * 1.35;
      // Subtracting the fixed rows from the height in layout units leaves roughly what the two
      // star rows share: the top bar, rows 1 and 4 at one row height each, and row 5 at five. The
      // canvas column therefore ends up about as wide as those rows are tall. Example: height
      // 2048, density 2, row height 40 gives a top bar of 54, then 1024 − 54 − 280 = 690, and 678
      // after the branch below.
      this._sourceViewWidth = (this._heightMain / _densityMain) - _topPanelHeight - (_gridRowHeight * 7); //magic number 2
      // The width is trimmed by 12 on screens taller than 2000 raw pixels and widened by 10
      // otherwise.
      if (_heightMain > 2000)
      {
        this._sourceViewWidth = this._sourceViewWidth - 12;
      }
      else
      {
        this._sourceViewWidth = this._sourceViewWidth + 10;
      }
      // Clearing all three collections removes every child from the main grid, including those
      // placed by the other layout, before they are placed again.
      this._mainLayoutGrid.RowDefinitions.Clear();
      this._mainLayoutGrid.ColumnDefinitions.Clear();
      this._mainLayoutGrid.Children.Clear();

      //ROWS
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_topPanelHeight, GridUnitType.Absolute) });
      // Row 1 is one row height: graph controls on the left and the top of the canvas on the
      // right.
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

      // Rows 2 and 3 split the leftover height equally, and the graph spans both.
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
      // Row 5 holds the mic config and perceived-view grids and is five row heights tall.
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight * 5, GridUnitType.Absolute) });
     


      //COLUMNS
      this._mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      this._mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //variable
      // Fixed right column for the canvas and the perceived-position panels; the two star columns
      // to its left share the rest of the width.
      this._mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_sourceViewWidth, GridUnitType.Absolute) });


      //FILL/ORDER OF OPERATIONS
      this._mainLayoutGrid.Children.Add(_topPanel, 0, 0);

      //On the right side of the flyoutMenu
      this._mainLayoutGrid.Children.Add(this.perceivedViewPanelGrid, 2, 4); //in the panel
      // The perceived panel and its view fill rows 4 and 5 of the canvas column, under the canvas.
      this._mainLayoutGrid.Children.Add(this.perceivedViewGrid, 2, 5); //in the panel

      // The canvas starts at row 1 of column 2 and spans rows 1–3 through the span set below,
      // beside the graph controls and the graph.
      this._mainLayoutGrid.Children.Add(this.canvasView, 2, 1);

      //from left to right
      this._mainLayoutGrid.Children.Add(this.micConfigPanelGrid, 0, 4);
      // The mic panel and grid mirror the perceived panel in rows 4 and 5 of the two left columns.
      this._mainLayoutGrid.Children.Add(this.micConfigGrid, 0, 5);

      // graphControlGrid goes into the main grid here; in the graph view it moves into the top
      // bar.
      this._mainLayoutGrid.Children.Add(this.graphControlGrid, 0, 1);

      // The graph starts in row 2, under its controls.
      this._mainLayoutGrid.Children.Add(this.graphView, 0, 2); //from left to right, top to bottom


      //SPANS

      Grid.SetColumnSpan(_topPanel, 3);
      // The canvas spans rows 1–3 and the graph rows 2–3. The mic and graph grids span both star
      // columns, so they sit left of the canvas column.
      Grid.SetRowSpan(canvasView, 3);
      Grid.SetRowSpan(graphView, 2);

      Grid.SetColumnSpan(micConfigPanelGrid, 2);
      Grid.SetColumnSpan(micConfigGrid, 2);


      Grid.SetColumnSpan(graphControlGrid, 2);
      Grid.SetColumnSpan(graphView, 2);

      //Hamburger button sidebar
      var topPanelGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
      // Top bar grid: a centred row one row height tall between two star rows, a wide left column
      // for the menu buttons, a star middle column for panelGrid and a narrow right margin.
      topPanelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      topPanelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
      topPanelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      // The button column is 1.7 top-bar heights wide; the right margin is half a top-bar height.
      topPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 1.7, GridUnitType.Absolute) });
      topPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      topPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 0.5, GridUnitType.Absolute) });
      topPanelGrid.Children.Add(_hamburgerButton, 0, 0);
      // Hamburger and close buttons share one cell; the close button, added later, is drawn above
      // the hamburger where both are visible.
      topPanelGrid.Children.Add(_closeButton, 0, 0);
      topPanelGrid.Children.Add(this.panelGrid, 1, 1);
      // Hidden at the end of every source build; the callers show it again after building.
      this.graphControlGrid.IsVisible = false;

      Grid.SetRowSpan(_hamburgerButton, 3);
      Grid.SetRowSpan(_closeButton, 3);

      // The bar grid covers the same row-0 area as _topPanel and is drawn above it.
      _mainLayoutGrid.Children.Add(topPanelGrid, 0, 0);
      Grid.SetColumnSpan(topPanelGrid, 3);
      
      // The overlay is added after the content and covers rows 0–4 across all three columns.
      _mainLayoutGrid.Children.Add(_overlay, 0, 0);
      Grid.SetRowSpan(_overlay, 5);
      Grid.SetColumnSpan(_overlay, 3);

      // The flyout is added last, so it is drawn above the overlay. It starts below the top bar
      // and spans rows 1–2 of column 0 only.
      _mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1);
      Grid.SetRowSpan(_flyoutMenu, 2);
    }

    /// <summary>
    /// Lays out the graph view. The mic config panel and grid take a column pair on the left, and
    /// the graph fills the star column to the right across rows 1–5. The canvas and
    /// perceived-position grids get no cell here. graphControlGrid moves into the top bar and stays
    /// hidden until the caller shows it.
    /// </summary>
    protected override void BuildGraphViewGrid()
    {
      this._isSourceView = false;
      // The spacing label is measured once here and sizes both left columns.
      var textSizeSpacingLabel = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize);
      this._topPanelHeight = _gridRowHeight * 1.5; //magic number 2
      this._sourceViewWidth = this._heightMain / _densityMain - _topPanelHeight;

      this._mainLayoutGrid.RowDefinitions.Clear();
      this._mainLayoutGrid.ColumnDefinitions.Clear();
      this._mainLayoutGrid.Children.Clear();

      //ROWS
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_topPanelHeight, GridUnitType.Absolute) });
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
      // Row 5 is six row heights tall; the mic grid spans rows 2–5.
      this._mainLayoutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight * 6, GridUnitType.Absolute) });


      //COLUMNS
      this._mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textSizeSpacingLabel.Width * 4, GridUnitType.Absolute) });
      this._mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textSizeSpacingLabel.Width * 0.5, GridUnitType.Absolute) });
      this._mainLayoutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

      //FILL/ORDER OF OPERATIONS
      this._mainLayoutGrid.Children.Add(_topPanel, 0, 0);

      // The mic panel in row 1 and its grid from row 2 both span the two left columns.
      this._mainLayoutGrid.Children.Add(this.micConfigPanelGrid, 0, 1);
      this._mainLayoutGrid.Children.Add(this.micConfigGrid, 0, 2);

      // The graph starts in row 1, right of the mic column, and spans down to row 5.
      this._mainLayoutGrid.Children.Add(this.graphView, 2, 1);

      Grid.SetColumnSpan(_topPanel, 3);
      Grid.SetRowSpan(graphView, 5);

      // The mic grid spans rows 2–5, and the 18 rows that CreateMicConfigGrid gives it in graph
      // view divide that height.
      Grid.SetRowSpan(micConfigGrid, 4);
      Grid.SetColumnSpan(micConfigPanelGrid, 2);
      Grid.SetColumnSpan(micConfigGrid, 2);

      //Hamburger button sidebar
      var topPanelGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
      topPanelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      topPanelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
      topPanelGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
      topPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 1.7, GridUnitType.Absolute) });
      topPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      topPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_topPanelHeight * 0.5, GridUnitType.Absolute) });
      topPanelGrid.Children.Add(_hamburgerButton, 0, 0);
      topPanelGrid.Children.Add(_closeButton, 0, 0);
      topPanelGrid.Children.Add(this.panelGrid, 1, 1);
      // graphControlGrid shares cell (1,1) with panelGrid; the graph handler hides panelGrid and
      // shows this grid.
      topPanelGrid.Children.Add(this.graphControlGrid, 1, 1);
      // Hidden here, as in the source build, and shown again by the caller.
      this.graphControlGrid.IsVisible = false;

      Grid.SetRowSpan(_hamburgerButton, 3);
      Grid.SetRowSpan(_closeButton, 3);

      _mainLayoutGrid.Children.Add(topPanelGrid, 0, 0);
      Grid.SetColumnSpan(topPanelGrid, 3);
      
      _mainLayoutGrid.Children.Add(_overlay, 0, 0);
      Grid.SetRowSpan(_overlay, 5);
      Grid.SetColumnSpan(_overlay, 3);

      _mainLayoutGrid.Children.Add(_flyoutMenu, 0, 1);
      Grid.SetRowSpan(_flyoutMenu, 2);
    }

    /// <summary>
    /// Sequence: 
    /// CREATE = Create and define the perceivedView's Control Panel Grid (this standard function is overriden here)
    /// PopulatePerceivedPosPanel() = Populates the control panel grid with the items that go for any version of the program (manual or auto)
    /// </summary>
    protected override void CreatePerceivedViewGrid()
    {
      // Clears perceivedViewPanelGrid and defines its columns; PopulatePerceivedPosPanel supplies
      // the children at the end. Column widths are measured from sample strings at the base font,
      // and the asterisks widen each measurement.
      perceivedViewPanelGrid.Children.Clear();
      perceivedViewPanelGrid.ColumnDefinitions.Clear();
      perceivedViewPanelGrid.RowDefinitions.Clear();

      // The widest value text, reused for all three value columns in manual mode and for the
      // single value column in auto mode.
      var textSizeMs = TextUtils.GetTextSize("*-10.9*ms", 200, _baseFontSize);
      var labelWidthMs = textSizeMs.Width;

      var textSizePos = TextUtils.GetTextSize("*90**", 200, _baseFontSize);
      // The angle picker column gets 20 units of extra room over its sample text.
      var labelWidthPos = textSizePos.Width + 20;

      var textSizeAngle = TextUtils.GetTextSize("*Base*" + "∡" + "*", 200, _baseFontSize);
      var labelWidthAngle = textSizeAngle.Width;

      var textSizeDeg = TextUtils.GetTextSize("*Position*", 200, _baseFontSize);
      var labelWidthDeg = textSizeDeg.Width;
      var textSizeIcTD = TextUtils.GetTextSize("*ICTD*", 200, _baseFontSize);
      var labelWidthIcTD = textSizeIcTD.Width;

      var textSizeMaxPercievedLable = TextUtils.GetTextSize("***Max*perceived*position***", 200, _baseFontSize);
      var labelWidthMaxPercievedLable = textSizeMaxPercievedLable.Width;

      // Manual mode gets ten columns. These are the angle label and picker (the pair the source
      // handler places at columns 0 and 1), a star separator, three label/value pairs and a 2-unit
      // end margin. Auto mode gets three columns: a label sized for the longest caption, one value
      // column and a star filler.
      if (!this._isAuto)
      {
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthAngle, GridUnitType.Absolute) }); //LABEL - (ANG+POS).
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthPos, GridUnitType.Absolute) }); //PICKER - (ANG+POS).

        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //SEPERATOR - FILL  

        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthDeg, GridUnitType.Absolute) });  //LABEL - (DEG.) 
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthMs, GridUnitType.Absolute) });  //PICKER - (DEG.)
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthIcTD, GridUnitType.Absolute) }); //LABEL - (ICTD .)
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthMs, GridUnitType.Absolute) }); //PiCKER - (ICTD .)
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthIcTD, GridUnitType.Absolute) }); //LABEL - (UN-TRANSFORMED ICTD)
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthMs, GridUnitType.Absolute) }); //PICKER - (UN-TRANSFORMED ICTD)

        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Absolute) });
      }
      else
      {
        // The auto-mode label column fits the longest caption measured above.
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthMaxPercievedLable, GridUnitType.Absolute) });

        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelWidthMs, GridUnitType.Absolute) });
        perceivedViewPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      }

      // outputView is placed at (0,0) of the perceived view grid, which sits below the panel.
      perceivedViewGrid.Children.Add(outputView, 0, 0);
      // PopulatePerceivedPosPanel fills the columns defined above, so it must come after them.
      PopulatePerceivedPosPanel(); //Always called.
    }

    /// <summary>
    /// Resets micConfigGrid and micConfigPanelGrid and defines their rows and columns for the
    /// current view. It places no children, so a fill method must follow. Rows alternate a star
    /// spacer and a fixed row, and the fill methods put controls only in the odd, fixed rows.
    /// </summary>
    protected override void CreateMicConfigGrid()
    {
      micConfigGrid.Children.Clear();
      micConfigGrid.ColumnDefinitions.Clear();
      micConfigGrid.RowDefinitions.Clear();
      micConfigPanelGrid.Children.Clear();
      micConfigPanelGrid.RowDefinitions.Clear();
      micConfigPanelGrid.ColumnDefinitions.Clear();

      if (this._isSourceView)
      {
        // Source view: four spacer/row pairs, so rows 1, 3, 5 and 7 take the four control rows.
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });  
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); 
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); 
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        // The three switch columns are sized from their captions, each 20 units wider than its
        // measured text.
        var textPreset = TextUtils.GetTextSize("*Preset*", 200, _baseFontSize);
        double presetWidth = textPreset.Width;
        var textSizePI = TextUtils.GetTextSize("*Auto*pitch*", 200, _baseFontSize);
        var presetInitWidth = textSizePI.Width + 20;
        var textSizeLS = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize);
        var assistMicLWidth = textSizeLS.Width + 20;
        var textSizeAutoM = TextUtils.GetTextSize("*Auto*mode*", 200, _baseFontSize);
        var assistMicRWidth = textSizeAutoM.Width + 20;

        //FIRST CONFIGURATION PANEL - buttons
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(presetWidth, GridUnitType.Absolute) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(presetInitWidth, GridUnitType.Absolute) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(assistMicLWidth, GridUnitType.Absolute) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(assistMicRWidth, GridUnitType.Absolute) });
      } else
      {
        // Graph view: nine spacer/row pairs, 18 rows in all, because each control's label gets its
        // own fixed row above the control.
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }); //SPAN
        this.micConfigGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(_gridRowHeight, GridUnitType.Absolute) });

        var textPreset = TextUtils.GetTextSize("*Preset*", 200, _baseFontSize);
        double presetWidth = textPreset.Width;
        // Column 3 is sized from the large-setup caption because that switch is the only one
        // placed in this panel.
        var textSizePI = TextUtils.GetTextSize("*Large*setup*", 200, _baseFontSize);
        var presetInitWidth = textSizePI.Width + 20;

        //FIRST CONFIGURATION PANEL - buttons
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(presetWidth, GridUnitType.Absolute) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(_gridRowHeight, GridUnitType.Absolute) });
        this.micConfigPanelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(presetInitWidth, GridUnitType.Absolute) });
      } 
    }

    /// <summary>
    /// Places the manual controls into grids already reset by CreateMicConfigGrid. In source view,
    /// each control row is a label, decrement button, slider, increment button and value picker on
    /// one line. In graph view, each label takes its own row and its controls follow on the next.
    /// </summary>
    protected override void FillManualLayout()
    {
      if (this._isSourceView)
      {
        this.micConfigPanelGrid.Children.Add(_presetLabel, 0, 0);
        this.micConfigPanelGrid.Children.Add(_presetPicker, 1, 0);

        // Save and delete buttons share one cell; delete, added later, is drawn on top where both
        // are visible.
        this.micConfigPanelGrid.Children.Add(_savePresetButton, 2, 0);
        this.micConfigPanelGrid.Children.Add(_deletePresetButton, 2, 0);

        // The switches fill panel columns 3–5, which exist only in the source-view panel.
        this.micConfigPanelGrid.Children.Add(this._isAutoPitchSwitch, 3, 0); //middle button
        this.micConfigPanelGrid.Children.Add(this._isLargeSetupSwitch, 4, 0);
        this.micConfigPanelGrid.Children.Add(this._isAutoModeSwitch, 5, 0);

        // Decrement and increment buttons are square, one row height wide.
        double scaleFactorDecSizing = this._gridRowHeight;

        //2nd Control Panel: dec. button, slider, inc. button, picker
        this.micConfigGrid.Children.Clear();

        var micSpacingGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        // The spacing label width sizes the label column of all three slider rows.
        var textSizePsLabel = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize);
        var spacingWidth = textSizePsLabel.Width;
        var textSizePsVal = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize);
        var psWidth = textSizePsVal.Width + 20; //add bit extra for breathing room for long val

        // Seven columns: label, spacer, decrement, star slider, increment, spacer, value. Columns
        // 1 and 5 stay empty. All three slider rows use the same widths, so labels, buttons and
        // sliders line up.
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingWidth, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

        micSpacingGrid.Children.Add(this._micSpacingLabel, 0, 0);
        micSpacingGrid.Children.Add(this._spacingDec, 2, 0);
        micSpacingGrid.Children.Add(this._micSpacingSlider, 3, 0);
        micSpacingGrid.Children.Add(this._spacingInc, 4, 0);
        micSpacingGrid.Children.Add(this._micSpacingPicker, 6, 0);

        var angleGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingWidth, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

        angleGrid.Children.Add(this._angleBetweenMicLabel, 0, 0);
        angleGrid.Children.Add(this._angleBetweenMicDec, 2, 0);
        angleGrid.Children.Add(this._angleBetweenMicSlider, 3, 0);
        angleGrid.Children.Add(this._angleBetweenMicInc, 4, 0);
        angleGrid.Children.Add(this._angleBetweenMicPicker, 6, 0);

        var micRotationGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingWidth, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

        micRotationGrid.Children.Add(this._micRotationLabel, 0, 0);
        micRotationGrid.Children.Add(this._micRotationDec, 2, 0);
        micRotationGrid.Children.Add(this._micRotationSlider, 3, 0);
        micRotationGrid.Children.Add(this._micRotationInc, 4, 0);
        micRotationGrid.Children.Add(this._micRotationPicker, 6, 0);

        //row 5
        var textSizePattern = TextUtils.GetTextSize("*Right*pattern*", 200, _baseFontSize);
        var labelRPWidth = textSizePattern.Width;
        var textSizePatternType = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize);
        var labelPWidth = textSizePatternType.Width + 20;

        var rightPatternGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        rightPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        rightPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelRPWidth, GridUnitType.Absolute) });
        rightPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelPWidth, GridUnitType.Absolute) });
        rightPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        rightPatternGrid.Children.Add(this._leftPatternLabel, 1, 0);
        rightPatternGrid.Children.Add(this._leftPatternPicker, 2, 0);

        //Left Panel Object
        this.micConfigGrid.Children.Add(micSpacingGrid, 0, 1);
        this.micConfigGrid.Children.Add(angleGrid, 0, 3);

        this.micConfigGrid.Children.Add(micRotationGrid, 0, 5);
        this.micConfigGrid.Children.Add(rightPatternGrid, 0, 7);

      } else
      {
        this.micConfigPanelGrid.Children.Add(_presetLabel, 0, 0);
        this.micConfigPanelGrid.Children.Add(_presetPicker, 1, 0);

        this.micConfigPanelGrid.Children.Add(_savePresetButton, 2, 0);
        this.micConfigPanelGrid.Children.Add(_deletePresetButton, 2, 0);


        // Only the large-setup switch is shown, in the fourth panel column.
        this.micConfigPanelGrid.Children.Add(this._isLargeSetupSwitch, 3, 0);

        double scaleFactorDecSizing = this._gridRowHeight;

        //2nd Control Panel: dec. button, slider, inc. button, picker
        this.micConfigGrid.Children.Clear();

        var micSpacingGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        var textSizePsVal = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize);
        var psWidth = textSizePsVal.Width + 20; //add bit extra for breathing room for long val

        // Five columns: decrement, star slider, increment, spacer, value. The label moves out into
        // its own row of micConfigGrid.
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

        micSpacingGrid.Children.Add(this._spacingDec, 0, 0);
        micSpacingGrid.Children.Add(this._micSpacingSlider, 1, 0);
        micSpacingGrid.Children.Add(this._spacingInc, 2, 0);
        micSpacingGrid.Children.Add(this._micSpacingPicker, 4, 0);

        var angleGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        angleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

        angleGrid.Children.Add(this._angleBetweenMicDec, 0, 0);
        angleGrid.Children.Add(this._angleBetweenMicSlider, 1, 0);
        angleGrid.Children.Add(this._angleBetweenMicInc, 2, 0);
        angleGrid.Children.Add(this._angleBetweenMicPicker, 4, 0);

        var micRotationGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
        micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

        micRotationGrid.Children.Add(this._micRotationDec, 0, 0);
        micRotationGrid.Children.Add(this._micRotationSlider, 1, 0);
        micRotationGrid.Children.Add(this._micRotationInc, 2, 0);
        micRotationGrid.Children.Add(this._micRotationPicker, 4, 0);

        //row 5
        var textSizePatternType = TextUtils.GetTextSize("*Super*Cardioid*", 200, _baseFontSize);
        var labelPWidth = textSizePatternType.Width + 20;

        var rightPatternGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        rightPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        rightPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(labelPWidth, GridUnitType.Absolute) });
        rightPatternGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        // The graph-view pattern grid centres only the picker; its label sits on row 15 above it.
        rightPatternGrid.Children.Add(this._leftPatternPicker, 1, 0);


        //Left Panel Object
        this.micConfigGrid.Children.Add(_micSpacingLabel, 0, 1);
        this.micConfigGrid.Children.Add(micSpacingGrid, 0, 3);

        this.micConfigGrid.Children.Add(this._angleBetweenMicLabel, 0, 5);
        this.micConfigGrid.Children.Add(angleGrid, 0, 7);

        this.micConfigGrid.Children.Add(this._micRotationLabel, 0, 9);
        this.micConfigGrid.Children.Add(micRotationGrid, 0, 11);


        // Row 13 is left empty, so a gap comes before the pattern label.
        this.micConfigGrid.Children.Add(this._leftPatternLabel, 0, 15);
        this.micConfigGrid.Children.Add(rightPatternGrid, 0, 17);
      }

    }

    /// <summary>
    /// Fills the auto-mode controls: the three switches in the panel, an XY/AB slider row, a mic
    /// rotation row and read-only values for spacing, mic and recording. It uses columns 3–5 of
    /// micConfigPanelGrid without clearing it, so CreateMicConfigGrid must have built the
    /// source-view panel just before.
    /// </summary>
    protected override void FillAutoLayout()
    {
      this.micConfigPanelGrid.Children.Add(this._isAutoPitchSwitch, 3, 0); //middle button
      this.micConfigPanelGrid.Children.Add(this._isLargeSetupSwitch, 4, 0);
      this.micConfigPanelGrid.Children.Add(this._isAutoModeSwitch, 5, 0);

      double scaleFactorDecSizing = this._gridRowHeight;


      //2nd Control Panel: dec. button, slider, inc. button, picker
      this.micConfigGrid.Children.Clear();

      var micSpacingGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
      // The XY/AB label width sizes the label column of both slider rows, so they line up.
      var textSizePsLabel = TextUtils.GetTextSize("**XY/AB**", 200, _baseFontSize);
      var spacingWidth = textSizePsLabel.Width;
      var textSizePsVal = TextUtils.GetTextSize("*0.99*m*", 200, _baseFontSize);
      var psWidth = textSizePsVal.Width + 20; //add bit extra for breathing room for long val
      // A wider sample for the read-only values, which can show three-digit numbers.
      var textSizePsValAuto = TextUtils.GetTextSize("*100.99*m", 200, _baseFontSize);
      var psWidthAuto = textSizePsValAuto.Width;

      micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingWidth, GridUnitType.Absolute) });
      micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micSpacingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

      // Same seven-column pattern as the manual source layout; columns 1 and 5 stay empty.
      micSpacingGrid.Children.Add(this._xyAbLabel, 0, 0);
      micSpacingGrid.Children.Add(this._xyDec, 2, 0);
      micSpacingGrid.Children.Add(this._xyAbSlider, 3, 0);
      micSpacingGrid.Children.Add(this._xyInc, 4, 0);
      micSpacingGrid.Children.Add(this._xyAbPicker, 6, 0);

      var micRotationGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

      micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingWidth, GridUnitType.Absolute) });
      micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) });
      micRotationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidth, GridUnitType.Absolute) });

      micRotationGrid.Children.Add(this._micRotationLabel, 0, 0);
      micRotationGrid.Children.Add(this._micRotationDec, 2, 0);
      micRotationGrid.Children.Add(this._micRotationSlider, 3, 0);
      micRotationGrid.Children.Add(this._micRotationInc, 4, 0);
      micRotationGrid.Children.Add(this._micRotationPicker, 6, 0);
      // The picker and value label share cell (6,0), and the branch below shows exactly one of
      // them.
      micRotationGrid.Children.Add(this._micRotationValLabel, 6, 0);

      //Mic rotation is manual unless auto pitch is on; then only its value is shown
      if (!this._isAutoPitch)
      {
        this._micRotationSlider.IsVisible = true;
        this._micRotationDec.IsVisible = true;
        this._micRotationInc.IsVisible = true;
        this._micRotationPicker.IsVisible = true;
        this._micRotationValLabel.IsVisible = false;
      }
      else
      {
        this._micRotationSlider.IsVisible = false;
        this._micRotationDec.IsVisible = false;
        this._micRotationInc.IsVisible = false;
        this._micRotationPicker.IsVisible = false;
        this._micRotationValLabel.IsVisible = true;
      }

      // Widths of the three readout labels, used to decide whether the readouts fit on one line.
      var textSizeSpacingLabel = TextUtils.GetTextSize("**Spacing**", 200, _baseFontSize);
      var spacingLabelWidth = textSizeSpacingLabel.Width;
      var textSizeMicLabel = TextUtils.GetTextSize("***Mic*****", 200, _baseFontSize);
      var micLabelWidth = textSizeMicLabel.Width;
      var textSizeRecLabel = TextUtils.GetTextSize("**Recording****", 200, _baseFontSize);
      var recLabelWidth = textSizeRecLabel.Width;


      // Compares against the grid's current laid-out width. If three labels, three value columns
      // and 10 units of margin fit, all readouts go on one row; otherwise the recording readout
      // moves to its own centred row. Example: labels 80 + 60 + 110 and values of 70 each need
      // 470, so a 500-wide grid gets one row and a 450-wide grid gets two. Before first layout a
      // Xamarin.Forms Width is -1, so the two-row form is used.
      if ((spacingLabelWidth + micLabelWidth + recLabelWidth) + psWidthAuto * 3 + 10 < this.micConfigGrid.Width)
      {
        var sideBySideGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

        // Label/value pairs are separated by star columns, so the gaps stretch with the grid.
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingLabelWidth, GridUnitType.Absolute) });
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidthAuto, GridUnitType.Absolute) });
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(micLabelWidth, GridUnitType.Absolute) });
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidthAuto, GridUnitType.Absolute) });
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(recLabelWidth, GridUnitType.Absolute) });
        sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidthAuto, GridUnitType.Absolute) });

        sideBySideGrid.Children.Add(this._micSpacingLabelAuto, 0, 0);
        sideBySideGrid.Children.Add(this._micSpacingValueAuto, 1, 0);
        sideBySideGrid.Children.Add(this._micRotationLabelAuto, 3, 0);
        sideBySideGrid.Children.Add(this._micRotationValueAuto, 4, 0);
        sideBySideGrid.Children.Add(this._SRALabel, 6, 0);
        sideBySideGrid.Children.Add(this._SRAValue, 7, 0);


        //Left Panel Object
        this.micConfigGrid.Children.Add(micSpacingGrid, 0, 1);
        this.micConfigGrid.Children.Add(micRotationGrid, 0, 3);
        this.micConfigGrid.Children.Add(sideBySideGrid, 0, 7);
      } else
      { 
          var sideBySideGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

          sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(spacingLabelWidth, GridUnitType.Absolute) });
          sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidthAuto, GridUnitType.Absolute) });
          sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
          sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(micLabelWidth, GridUnitType.Absolute) });
          sideBySideGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidthAuto, GridUnitType.Absolute) });
          
          sideBySideGrid.Children.Add(this._micSpacingLabelAuto, 0, 0);
          sideBySideGrid.Children.Add(this._micSpacingValueAuto, 1, 0);
          sideBySideGrid.Children.Add(this._micRotationLabelAuto, 3, 0);
          sideBySideGrid.Children.Add(this._micRotationValueAuto, 4, 0);

          var otherGrid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
          // Star columns on either side centre the recording label and value.
          otherGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
          otherGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(recLabelWidth, GridUnitType.Absolute) });
          otherGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(psWidthAuto, GridUnitType.Absolute) });
          otherGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
          otherGrid.Children.Add(this._SRALabel, 1, 0);
          otherGrid.Children.Add(this._SRAValue, 2, 0);

          //Left Panel Object
          this.micConfigGrid.Children.Add(micSpacingGrid, 0, 1);
          this.micConfigGrid.Children.Add(micRotationGrid, 0, 3);
          this.micConfigGrid.Children.Add(sideBySideGrid, 0, 5);
          this.micConfigGrid.Children.Add(otherGrid, 0, 7);
      }
    }

    /// <summary>
    /// Adds the 13 columns of panelGrid and places its source-selection and position controls in
    /// them, with labels and values measured from sample strings at the base font.
    /// </summary>
    protected override void CreateControlPanelGrid()
    {
      var textSizeScaleFactorDecSizing = TextUtils.GetTextSize("*10*", 200, _baseFontSize);
      // The source number and source selection value columns are 20 units wider than a two-digit
      // sample.
      var scaleFactorDecSizing = textSizeScaleFactorDecSizing.Width + 20; //add bit extra for breathing room for 10*

      var textSizeAzPicker = TextUtils.GetTextSize("*-180**", 200, _baseFontSize); //this has the widest text, add minimal bit extra for breathing room
      // All four position pickers share this width.
      var widthAzPicker = textSizeAzPicker.Width + 20;

      var textSizeSrcNumLabel = TextUtils.GetTextSize("*Source*n.*", 400, _baseFontSize);
      var srcNumLabelWidth = textSizeSrcNumLabel.Width;

      var textSizeSrcPickLabel = TextUtils.GetTextSize("*Sel.*source*", 400, _baseFontSize);
      var srcPickLabelWidth = textSizeSrcPickLabel.Width;

      var textSizeDistanceLabel = TextUtils.GetTextSize("*Distance*", 200, _baseFontSize);
      var distanceLabelWidth = textSizeDistanceLabel.Width;

      var textSizeAzLabel = TextUtils.GetTextSize("*Azimuth*", 200, _baseFontSize);
      var azLabelWidth = textSizeAzLabel.Width;

      var textSizeHeightLabel = TextUtils.GetTextSize("*Height*", 200, _baseFontSize);
      var heightLabelWidth = textSizeHeightLabel.Width;

      var textSizeViewLabel = TextUtils.GetTextSize("*View*", 200, _baseFontSize);
      var viewLabelWidth = textSizeViewLabel.Width;

      // Source number label and value, then selection label and value, on the left.
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(srcNumLabelWidth, GridUnitType.Absolute) }); //$"Source {i}: "
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) }); //1-6


      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(srcPickLabelWidth, GridUnitType.Absolute) }); //Select Source 
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(scaleFactorDecSizing, GridUnitType.Absolute) }); //1-6

      // Column 4 is a star separator left empty, which pushes the four label/picker pairs to the
      // right.
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); //SEPARATOR

      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(distanceLabelWidth, GridUnitType.Absolute) }); //Dis:
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(widthAzPicker, GridUnitType.Absolute) }); //1.0 - 6.0
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(azLabelWidth, GridUnitType.Absolute) }); //(auto) Az:
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(widthAzPicker, GridUnitType.Absolute) }); //-180~180 Picker
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(heightLabelWidth, GridUnitType.Absolute) }); //(auto) El:
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(widthAzPicker, GridUnitType.Absolute) }); //- 90*~90* Picker
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(viewLabelWidth, GridUnitType.Absolute) }); //(auto) View:
      panelGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(widthAzPicker, GridUnitType.Absolute) });

      panelGrid.Children.Add(this._srcNumLabel, 0, 0);
      panelGrid.Children.Add(this._srcNumPicker, 1, 0); //Changing the Input profile:

      panelGrid.Children.Add(this._srcPickerLabel, 2, 0);
      panelGrid.Children.Add(this._srcPicker, 3, 0);

      //Right Side - make sure the children are added in the order that they're displayed in
      panelGrid.Children.Add(this._firstLabel, 5, 0);
      panelGrid.Children.Add(this._firstPicker, 6, 0);
      panelGrid.Children.Add(this._secondLabel, 7, 0);
      panelGrid.Children.Add(this._secondPicker, 8, 0);

      panelGrid.Children.Add(this._thirdLabel, 9, 0);
      panelGrid.Children.Add(this._thirdPicker, 10, 0);

      panelGrid.Children.Add(this._topSideLabel, 11, 0);
      panelGrid.Children.Add(this._topSidePicker, 12, 0);
    }



    /// <summary>
    /// Rebuilds graphControlGrid's columns for the current view and then fills them through
    /// PopulateGraphConfigGrid. In source view, three label/value pairs run from the left with a
    /// trailing star column, so the group sits left. In graph view, a leading star column comes
    /// before four pairs, so the group sits right, with the loudspeaker-angle pair first.
    /// </summary>
    protected override void CreateGraphControlGrid()
    {
      // All value columns share one width, 20 units wider than this sample.
      var textSize = TextUtils.GetTextSize("*10.99**",
                                            200, _baseFontSize);
      var width = textSize.Width + 20; //add bit extra for breathing room

      var textSizeBt = TextUtils.GetTextSize("**Speaker base***",
                                              1000, _baseFontSize);
      var textWidthBt = textSizeBt.Width;

      var textSizeHS = TextUtils.GetTextSize("**Src Height*", 200, _baseFontSize);
      var textWidthHS = textSizeHS.Width;

      var textSizeMH = TextUtils.GetTextSize("*Mic Height*", 200, _baseFontSize);
      var textWidthMH = textSizeMH.Width;

      var textSizeDist = TextUtils.GetTextSize("*Src Dist.*", 200, _baseFontSize);
      var textWidthDist = textSizeDist.Width;

      // Clearing here removes the other view's children before the columns change.
      this.graphControlGrid.Children.Clear();
      this.graphControlGrid.ColumnDefinitions.Clear();
      this.graphControlGrid.RowDefinitions.Clear();


      if (this._isSourceView)
      {
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textWidthDist, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textWidthHS, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textWidthMH, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
      }
      else
      {
        // The leading star column pushes the pickers to the right edge.
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textWidthBt, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textWidthDist, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textWidthHS, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(textWidthMH, GridUnitType.Absolute) });
        this.graphControlGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Absolute) });
      }

      PopulateGraphConfigGrid();
    }

    /// <summary>
    /// Column indexes must match the set made in CreateGraphControlGrid: 0–5 in source view, and
    /// 1–8 in graph view, where column 0 is the leading star. The loudspeaker-angle pair is added
    /// only in graph view; in manual source view the source handler puts it in the perceived panel
    /// instead.
    /// </summary>
    protected override void PopulateGraphConfigGrid()
    {
      if (this._isSourceView)
      {
        this.graphControlGrid.Children.Add(this._micDistanceLabel, 0, 0);
        this.graphControlGrid.Children.Add(this._micDistancePicker, 1, 0);

        this.graphControlGrid.Children.Add(this._srcHeightLabel, 2, 0);
        this.graphControlGrid.Children.Add(this._srcHeightPicker, 3, 0);

        this.graphControlGrid.Children.Add(this._micHeightLabel, 4, 0);
        this.graphControlGrid.Children.Add(this._micHeightPicker, 5, 0);
      }
      else
      {
        // The loudspeaker-angle pair comes first, right after the star column.
        this.graphControlGrid.Children.Add(this._lsAngleLabel, 1, 0);
        this.graphControlGrid.Children.Add(this._lsAnglePicker, 2, 0);

        // The three shared pairs sit three columns further right than in the source view.
        this.graphControlGrid.Children.Add(this._micDistanceLabel, 3, 0);
        this.graphControlGrid.Children.Add(this._micDistancePicker, 4, 0);

        this.graphControlGrid.Children.Add(this._srcHeightLabel, 5, 0);
        this.graphControlGrid.Children.Add(this._srcHeightPicker, 6, 0);

        this.graphControlGrid.Children.Add(this._micHeightLabel, 7, 0);
        this.graphControlGrid.Children.Add(this._micHeightPicker, 8, 0);
        
      }
    }
  }

}
