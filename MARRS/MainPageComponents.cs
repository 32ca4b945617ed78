/*
 * Holds the state and controls that the page layouts share. A derived page implements the abstract
 * layout hooks, sets _baseFontSize and calls UpdateUIFontSizes, which builds and wires the
 * controls, opens the preset database and fills the panels. Each control handler changes
 * _micParams, _coords or a page field. OnArrayChanged or OnSourceChanged then pushes that change
 * into _backEnd, ShowValues copies the model back into every control, and Redraw invalidates the
 * three canvases, whose paint handlers read _coords and _backEnd. Touches on the source canvas
 * arrive through a captured TouchEffect and move the same model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using MARRS.Logic;

namespace MARRS
{
    /// <summary>
    /// Everything the four page layouts share: the containers they arrange, the controls they
    /// place, the array and source model behind them and the three canvases. The pages only lay
    /// the shared views out; the base creates them, wires them and keeps them in step with the
    /// model.
    /// </summary>
    public abstract class MainPageComponents : ContentPage
    {
        #region containers and page chrome
        protected Grid _mainLayoutGrid;
        protected Grid panelGrid;
        protected Grid graphControlGrid;
        protected Grid micConfigGrid;
        protected Grid micConfigPanelGrid;
        protected Grid perceivedViewGrid;
        protected Grid perceivedViewPanelGrid;

        protected SKCanvasView canvasView;
        protected SKCanvasView graphView;
        protected SKCanvasView outputView;

        protected BoxView _topPanel;
        protected BoxView _overlay;
        protected FlyoutMenu _flyoutMenu;
        protected HamburgerButton _hamburgerButton;
        protected CloseButton _closeButton;
        #endregion

        #region state
        protected bool _isSourceView;
        /// <summary>
        /// True in auto mode. DesignArray then sets the spacing and angle on every array change,
        /// and the mic and perceived panels use their auto layouts.
        /// </summary>
        protected bool _isAuto;
        protected bool _isAutoPitch;
        /// <summary>
        /// Read only when controls are built, so a page must set it before calling
        /// UpdateUIFontSizes.
        /// </summary>
        protected double _baseFontSize;
        protected double _gridRowHeight;

        /// <summary>
        /// Set by layouts that show the graph beside the source view. Every change redraws all
        /// three canvases, so neither layout shows a stale graph.
        /// </summary>
        public bool IsDouble { get; set; }
        #endregion

        #region controls
        protected Label _srcNumLabel, _srcPickerLabel, _firstLabel, _secondLabel, _thirdLabel, _topSideLabel;
        protected CustomPicker _srcNumPicker, _srcPicker, _firstPicker, _secondPicker, _thirdPicker, _topSidePicker;

        protected Label _lsAngleLabel, _micDistanceLabel, _srcHeightLabel, _micHeightLabel, _graphViewLabel;
        protected CustomPicker _lsAnglePicker, _micDistancePicker, _srcHeightPicker, _micHeightPicker, _graphViewPicker;

        protected Label _presetLabel;
        protected CustomPicker _presetPicker;
        protected CustomTriggerButton _savePresetButton, _deletePresetButton;
        protected CustomSwitch _isAutoPitchSwitch, _isLargeSetupSwitch, _isAutoModeSwitch;

        protected Label _micSpacingLabel, _angleBetweenMicLabel, _micRotationLabel, _leftPatternLabel, _xyAbLabel;
        protected CustomTriggerButton _spacingDec, _spacingInc, _angleBetweenMicDec, _angleBetweenMicInc, _micRotationDec, _micRotationInc, _xyDec, _xyInc;
        protected Slider _micSpacingSlider, _angleBetweenMicSlider, _micRotationSlider, _xyAbSlider;
        protected CustomPicker _micSpacingPicker, _angleBetweenMicPicker, _micRotationPicker, _leftPatternPicker, _xyAbPicker;

        protected Label _micSpacingLabelAuto, _micRotationLabelAuto, _SRALabel;
        protected CustomLabel _micRotationValLabel, _micSpacingValueAuto, _micRotationValueAuto, _SRAValue;

        // The perceived panel's own controls (PopulatePerceivedPosPanel places them).
        private Label _positionLabel, _ictdLabel, _icldLabel, _maxPerceivedLabel;
        private CustomLabel _positionValue, _ictdValue, _icldValue;
        private CustomPicker _maxPerceivedPicker;
        #endregion

        #region model
        // The canvas model is kept in its own square of CanvasLength pixels, whatever size the
        // canvas is drawn at; the last object of _coords is the microphone array.
        private const double CanvasLength = 1000;
        /// <summary>
        /// Size of a source circle in metres, which is also the touch reach around each object. In
        /// a 10 m room it comes to 0.5 * 1000 / 10 = 50 model pixels.
        /// </summary>
        private const double ObjectSizeM = 0.5;
        /// <summary>
        /// Index of the array in _coords: one past the last source slot, because _coords holds
        /// MAX_SOURCE_NUM + 1 objects.
        /// </summary>
        private const int ArrayIndex = Constants.MAX_SOURCE_NUM;

        private readonly BackEnd _backEnd;
        private readonly ObjectCoordinates _coords;
        private MicArrayParameters _micParams;
        /// <summary>
        /// Side of the square room in metres. The large setup switch doubles it, and every
        /// metre-to-pixel conversion divides by it.
        /// </summary>
        private double _roomSize = Constants.MAX_ROOM_SIZE;
        /// <summary>
        /// Number of sources shown and computed, from 1 to MAX_SOURCE_NUM. Slots beyond it keep
        /// their positions but are skipped by UpdateSources, by drawing and by hit tests.
        /// </summary>
        private int _sourceCount = 3;
        /// <summary>
        /// Zero-based, and kept below _sourceCount.
        /// </summary>
        private int _selectedSource;
        /// <summary>
        /// -1 when nothing is dragged, ArrayIndex for the array, otherwise the index of a source.
        /// </summary>
        private int _draggedObject = -1;
        private bool _isSideView;
        /// <summary>
        /// Index into the graph picker: 0 for the localisation curve, 1 for ICTD, 2 for ICLD.
        /// </summary>
        private int _graphType;
        /// <summary>
        /// Read only by DesignArray, so it affects nothing outside auto mode.
        /// </summary>
        private double _xyAbRatio = 0.5;
        /// <summary>
        /// Target perceived position in degrees for auto mode. It is clamped to lsTheta whenever
        /// the speaker base changes.
        /// </summary>
        private double _maxPerceived = 15;
        /// <summary>
        /// Becomes false when DesignArray finds no design; ShowValues then shows N/A in the auto
        /// readouts.
        /// </summary>
        private bool _isDesignFound = true;
        /// <summary>
        /// True only during ShowValues, so the slider handlers ignore the ValueChanged events that
        /// ShowValues itself causes.
        /// </summary>
        private bool _isSyncing;
        private PresetDatabase _presets;
        /// <summary>
        /// Kept in the same order as the preset picker's items, so the picker's SelectedIndex
        /// indexes this list directly.
        /// </summary>
        private List<CustomConfigParams> _presetList = new List<CustomConfigParams>();
        #endregion

        protected MainPageComponents()
        {
            BackgroundColor = AppColors.baseColor;

            panelGrid = NewGrid();
            graphControlGrid = NewGrid();
            micConfigGrid = NewGrid();
            micConfigPanelGrid = NewGrid();
            perceivedViewGrid = NewGrid();
            perceivedViewPanelGrid = NewGrid();

            canvasView = new SKCanvasView();
            graphView = new SKCanvasView();
            outputView = new SKCanvasView();
            canvasView.PaintSurface += OnCanvasViewPaintSurface;
            graphView.PaintSurface += OnGraphViewPaintSurface;
            outputView.PaintSurface += OnOutputViewPaintSurface;

            // Capture keeps a drag reporting Moved after it leaves the canvas. OnCanvasTouch
            // clamps those positions to the model square.
            var touch = new TouchEffect { Capture = true };
            touch.TouchAction += OnCanvasTouch;
            canvasView.Effects.Add(touch);

            _topPanel = new BoxView { Color = AppColors.darkColor2 };
            _overlay = new BoxView { Color = Color.FromRgba(0, 0, 0, 0.5) };
            var overlayTap = new TapGestureRecognizer();
            overlayTap.Tapped += (s, e) => IsFlyoutMenuVisible(false);
            _overlay.GestureRecognizers.Add(overlayTap);

            _flyoutMenu = new FlyoutMenu();
            _flyoutMenu.OnAboutClick += OnAboutClick;
            _hamburgerButton = new HamburgerButton();
            _hamburgerButton.OnClick += (s, e) => IsFlyoutMenuVisible(true);
            _closeButton = new CloseButton();
            _closeButton.OnClick += (s, e) => IsFlyoutMenuVisible(false);
            // The page starts with the menu closed and only the hamburger button showing.
            IsFlyoutMenuVisible(false);

            // Starting array: the defaults of BackEnd().
            _micParams.micHeight = 1;
            _micParams.angleBtwMics = 90;
            _micParams.leftPolarPattern = AudioMath.POLAR_PATTERN_CARDIOID;
            _micParams.rightPolarPattern = AudioMath.POLAR_PATTERN_CARDIOID;
            _micParams.lsTheta = 30;
            // BackEnd is created only after the starting fields above are set, so its first state
            // matches _micParams.
            _backEnd = new BackEnd(_micParams);

            // The array stands in the middle of the room; the sources start where AppData puts
            // them.
            _coords = new ObjectCoordinates(Constants.MAX_SOURCE_NUM + 1);
            // Object size in model pixels for the room size at construction, e.g. 50 for a 10 m
            // room.
            double objectPix = ObjectSizeM * CanvasLength / _roomSize;
            _coords.SetObjectSizes(objectPix, ObjectSizeM, objectPix, ObjectSizeM);
            // Puts the array at the centre of the model square, (500, 500).
            _coords.SetLastXYPixelCenter(CanvasLength / 2, CanvasLength / 2, _roomSize, CanvasLength);
            var appData = new AppData();
            // All MAX_SOURCE_NUM slots are placed, not just the shown ones, so raising the source
            // count later shows sources at their AppData positions.
            for (int i = 0; i < Constants.MAX_SOURCE_NUM; i++)
            {
                // Every source starts at elevation 0; its height is set separately on the next
                // line.
                _coords.SetPolarCoor(i, appData.GetObjectDistance(AppData.ObjectType.source, i),
                    appData.GetObjectAzimuth(AppData.ObjectType.source, i), 0, _roomSize, CanvasLength);
                _coords.SetZMeterCenter(i, appData.GetObjectZ(AppData.ObjectType.source, AppData.MeasurementUnit.meters, i), _roomSize, CanvasLength);
            }
            // Computes the first _sourceCount sources. No control exists yet, so nothing is shown
            // until UpdateUIFontSizes runs.
            UpdateSources();
        }

        #region layout hooks (each page arranges the shared views)
        protected abstract void SetBaseFontSize();
        protected abstract void BuildSourceViewGrid();
        protected abstract void BuildGraphViewGrid();
        protected abstract void CreatePerceivedViewGrid();
        protected abstract void CreateMicConfigGrid();
        protected abstract void FillManualLayout();
        protected abstract void FillAutoLayout();
        protected abstract void CreateControlPanelGrid();
        protected abstract void CreateGraphControlGrid();
        protected abstract void PopulateGraphConfigGrid();
        #endregion

        /// <summary>
        /// Builds the text controls at _baseFontSize (they take their size only when built), wires
        /// them to the model and fills the panels once. Each page calls it last.
        /// </summary>
        protected void UpdateUIFontSizes()
        {
            // Controls must exist before they are wired, and before the Create and Fill hooks
            // place them in grids.
            BuildControls();
            WireControls();
            _presets = new PresetDatabase(Constants.DatabasePath);
            // -1 matches no preset Id, so the list loads with nothing selected.
            ReloadPresets(-1);

            CreateControlPanelGrid();
            CreateGraphControlGrid();
            CreatePerceivedViewGrid();
            CreateMicConfigGrid();
            FillManualLayout();
            // Before this call no control shows a value; OnArrayChanged computes the model and its
            // ShowValues fills every control.
            OnArrayChanged();
        }

        /// <summary>
        /// Manual mode: the speaker base pair, then Position, ICTD and ICLD of the selected source.
        /// Auto mode: the max perceived position and its picker.
        /// </summary>
        protected void PopulatePerceivedPosPanel()
        {
            if (!_isAuto)
            {
                perceivedViewPanelGrid.Children.Add(_lsAngleLabel, 0, 0);
                perceivedViewPanelGrid.Children.Add(_lsAnglePicker, 1, 0);
                // Nothing is placed in column 2, which leaves it empty between the base picker and
                // the readouts.
                perceivedViewPanelGrid.Children.Add(_positionLabel, 3, 0);
                perceivedViewPanelGrid.Children.Add(_positionValue, 4, 0);
                perceivedViewPanelGrid.Children.Add(_ictdLabel, 5, 0);
                perceivedViewPanelGrid.Children.Add(_ictdValue, 6, 0);
                perceivedViewPanelGrid.Children.Add(_icldLabel, 7, 0);
                perceivedViewPanelGrid.Children.Add(_icldValue, 8, 0);
            }
            else
            {
                perceivedViewPanelGrid.Children.Add(_maxPerceivedLabel, 0, 0);
                perceivedViewPanelGrid.Children.Add(_maxPerceivedPicker, 1, 0);
            }
        }

        /// <summary>
        /// Fills micConfigGrid with the layout of the current mode.
        /// </summary>
        protected void FillMicLayout()
        {
            if (_isAuto)
            {
                FillAutoLayout();
                return;
            }
            // FillAutoLayout may have hidden the manual rotation controls.
            _micRotationSlider.IsVisible = true;
            _micRotationDec.IsVisible = true;
            _micRotationInc.IsVisible = true;
            _micRotationPicker.IsVisible = true;
            // The read-only pitch label is hidden because the manual row shows the pitch on its
            // own slider and picker.
            _micRotationValLabel.IsVisible = false;
            FillManualLayout();
        }

        /// <summary>
        /// The menu, overlay and close button show together, and the hamburger button shows exactly
        /// when they do not.
        /// </summary>
        protected void IsFlyoutMenuVisible(bool isVisible)
        {
            _flyoutMenu.IsVisible = isVisible;
            _overlay.IsVisible = isVisible;
            _closeButton.IsVisible = isVisible;
            _hamburgerButton.IsVisible = !isVisible;
        }

        private async void OnAboutClick(object sender, EventArgs e)
        {
            // The menu closes before the alert, so it is not left open behind the dialog.
            IsFlyoutMenuVisible(false);
            await DisplayAlert("MARRS",
                "Shows where the sources that a two-microphone array picks up are heard between two loudspeakers.\n" +
                "Version " + VersionTracking.CurrentVersion, "OK");
        }

        #region building and wiring the controls
        private static Grid NewGrid()
        {
            return new Grid { RowSpacing = 0, ColumnSpacing = 0 };
        }

        private Label NewLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = _baseFontSize,
                TextColor = AppColors.accentText,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
        }

        private CustomPicker NewPicker(string title, string unit, IEnumerable<string> items)
        {
            var picker = new CustomPicker(title, unit, _baseFontSize, false);
            SetItems(picker, items);
            return picker;
        }

        private static void SetItems(CustomPicker picker, IEnumerable<string> items)
        {
            picker.Clear();
            foreach (string item in items)
                picker.Add(item);
        }

        private static IEnumerable<string> Range(double from, double to, double step, string format)
        {
            // The count is rounded so floating-point error cannot drop the last item. For
            // Range(0.1, 10, 0.1), 9.9 / 0.1 is just under 99, rounds to 99, and gives 100 items
            // from "0.1" to "10.0". When from equals to, the result is one item.
            int count = (int)Math.Round((to - from) / step);
            // Each item is from + i * step rather than a running sum, so errors do not build up.
            // Items are formatted in the invariant culture, so PickedValue can parse them back.
            return Enumerable.Range(0, count + 1).Select(i => (from + i * step).ToString(format, CultureInfo.InvariantCulture));
        }

        private static Slider NewSlider(double minimum, double maximum)
        {
            return new Slider
            {
                Maximum = maximum,
                Minimum = minimum,
                MinimumTrackColor = AppColors.accentBlue,
                MaximumTrackColor = AppColors.gridDark,
                ThumbColor = AppColors.accentBlue
            };
        }

        private void BuildControls()
        {
            _srcNumLabel = NewLabel("Source n.");
            _srcNumPicker = NewPicker("Number of sources", "", Range(1, Constants.MAX_SOURCE_NUM, 1, "0"));
            _srcPickerLabel = NewLabel("Sel. source");
            _srcPicker = NewPicker("Selected source", "", Range(1, _sourceCount, 1, "0"));
            _firstLabel = NewLabel("Distance");
            _firstPicker = NewPicker("Distance", "m", DistanceItems());
            _secondLabel = NewLabel("Azimuth");
            _secondPicker = NewPicker("Azimuth", "°", Range(-180, 180, 1, "0"));
            _thirdLabel = NewLabel("Height");
            _thirdPicker = NewPicker("Height", "m", HeightItems());
            _topSideLabel = NewLabel("View");
            _topSidePicker = NewPicker("View", "", new[] { "Top", "Side" });
            // Setting the index directly gives the top view before any handler is attached.
            _topSidePicker.SelectedIndex = 0;

            _lsAngleLabel = NewLabel("Base \u2221");
            _lsAnglePicker = NewPicker("Speaker base", "°", new[] { "60", "90" });
            _micDistanceLabel = NewLabel("Src Dist.");
            _micDistancePicker = NewPicker("Source distance", "m", Range(0.1, 10, 0.1, "0.0"));
            _srcHeightLabel = NewLabel("Src Height");
            _srcHeightPicker = NewPicker("Source height", "m", Range(0, 10, 0.1, "0.0"));
            _micHeightLabel = NewLabel("Mic Height");
            _micHeightPicker = NewPicker("Microphone height", "m", Range(0, 10, 0.1, "0.0"));
            _graphViewLabel = NewLabel("Graph");
            _graphViewPicker = NewPicker("Graph", "", new[] { "Loc. Curve", "ICTD", "ICLD" });
            _graphViewPicker.SelectedIndex = 0;
            // Start values are 2 m source distance, 1 m source height and the array's mic height;
            // each picks the nearest list item.
            SelectValue(_micDistancePicker, 2);
            SelectValue(_srcHeightPicker, 1);
            SelectValue(_micHeightPicker, _micParams.micHeight);

            _presetLabel = NewLabel("Preset");
            // Built without items; ReloadPresets fills it from the database.
            _presetPicker = new CustomPicker("Preset", "", _baseFontSize, true);
            _savePresetButton = new CustomTriggerButton("+");
            _deletePresetButton = new CustomTriggerButton("-");
            _isAutoPitchSwitch = new CustomSwitch("Auto pitch", _baseFontSize);
            // Must be created before _micSpacingPicker, because SpacingItems reads its IsToggled.
            _isLargeSetupSwitch = new CustomSwitch("Large setup", _baseFontSize);
            _isAutoModeSwitch = new CustomSwitch("Auto mode", _baseFontSize);

            _micSpacingLabel = NewLabel("Spacing");
            _spacingDec = new CustomTriggerButton("-");
            _spacingInc = new CustomTriggerButton("+");
            // Slider bounds match their pickers' ranges. WireRow clamps slider, button and picker
            // input alike to these bounds.
            _micSpacingSlider = NewSlider(0, 0.99);
            _micSpacingPicker = NewPicker("Spacing", "m", SpacingItems());
            _angleBetweenMicLabel = NewLabel("Angle");
            _angleBetweenMicDec = new CustomTriggerButton("-");
            _angleBetweenMicInc = new CustomTriggerButton("+");
            _angleBetweenMicSlider = NewSlider(0, 180);
            _angleBetweenMicPicker = NewPicker("Angle between the mics", "°", Range(0, 180, 1, "0"));
            _micRotationLabel = NewLabel("Pitch");
            _micRotationDec = new CustomTriggerButton("-");
            _micRotationInc = new CustomTriggerButton("+");
            _micRotationSlider = NewSlider(-90, 90);
            _micRotationPicker = NewPicker("Pitch", "°", Range(-90, 90, 1, "0"));
            _leftPatternLabel = NewLabel("Pattern");
            _leftPatternPicker = NewPicker("Pattern", "", DesignerScenarios.PolarPatternNames);
            _xyAbLabel = NewLabel("XY/AB");
            _xyDec = new CustomTriggerButton("-");
            _xyInc = new CustomTriggerButton("+");
            _xyAbSlider = NewSlider(0, 1);
            _xyAbPicker = NewPicker("XY/AB ratio", "", Range(0, 1, 0.01, "0.00"));

            _micRotationValLabel = new CustomLabel("-", "°", _baseFontSize) { IsVisible = false };
            _micSpacingLabelAuto = NewLabel("Spacing");
            _micSpacingValueAuto = new CustomLabel("-", "m", _baseFontSize);
            _micRotationLabelAuto = NewLabel("Mic angle");
            _micRotationValueAuto = new CustomLabel("-", "°", _baseFontSize);
            _SRALabel = NewLabel("Recording angle");
            _SRAValue = new CustomLabel("-", "", _baseFontSize);

            _positionLabel = NewLabel("Position");
            _positionValue = new CustomLabel("-", "°", _baseFontSize);
            _ictdLabel = NewLabel("ICTD");
            _ictdValue = new CustomLabel("-", "ms", _baseFontSize);
            _icldLabel = NewLabel("ICLD");
            _icldValue = new CustomLabel("-", "dB", _baseFontSize);
            _maxPerceivedLabel = NewLabel("Max perceived position");
            // Runs from 0 to half the speaker base, e.g. 31 items for lsTheta 30.
            _maxPerceivedPicker = NewPicker("Max perceived position", "°", Range(0, _micParams.lsTheta, 1, "0"));
        }

        private IEnumerable<string> SpacingItems()
        {
            return _isLargeSetupSwitch.IsToggled ? Range(0, 9.9, 0.1, "0.0") : Range(0, 0.99, 0.01, "0.00");
        }

        private IEnumerable<string> DistanceItems()
        {
            return Range(0.1, _roomSize, 0.1, "0.0");
        }

        private IEnumerable<string> HeightItems()
        {
            return Range(0, _roomSize, 0.1, "0.0");
        }

        private void WireControls()
        {
            _srcNumPicker.OnItemChange += (s, e) =>
            {
                // Picker index 0 means one source. The selection is clamped: with the fourth
                // source selected and the count set to 2, the second source becomes selected. Then
                // the list of selectable sources is rebuilt and ShowValues reselects the clamped
                // index.
                _sourceCount = _srcNumPicker.SelectedIndex + 1;
                _selectedSource = Math.Min(_selectedSource, _sourceCount - 1);
                SetItems(_srcPicker, Range(1, _sourceCount, 1, "0"));
                OnSourceChanged(-1);
            };
            _srcPicker.OnItemChange += (s, e) =>
            {
                _selectedSource = _srcPicker.SelectedIndex;
                OnSourceChanged(-1);
            };
            // The distance picker keeps the azimuth, and the azimuth picker keeps the distance;
            // MoveSelectedSource keeps the elevation.
            _firstPicker.OnItemChange += (s, e) => MoveSelectedSource(PickedValue(_firstPicker), _coords.GetAzimuth(_selectedSource));
            _secondPicker.OnItemChange += (s, e) => MoveSelectedSource(_coords.GetRadiusM(_selectedSource), PickedValue(_secondPicker));
            _thirdPicker.OnItemChange += (s, e) =>
            {
                // A height change moves only the selected source, so only that source is
                // recomputed.
                _coords.SetZMeterCenter(_selectedSource, PickedValue(_thirdPicker), _roomSize, CanvasLength);
                OnSourceChanged(_selectedSource);
            };
            _topSidePicker.OnItemChange += (s, e) =>
            {
                // The view only changes how the canvas is drawn and how touches map, so only the
                // canvas is redrawn.
                _isSideView = _topSidePicker.SelectedIndex == 1;
                canvasView.InvalidateSurface();
            };

            _lsAnglePicker.OnItemChange += (s, e) =>
            {
                // The picker shows the full speaker base and lsTheta holds half of it, e.g. 60
                // gives 30. A max perceived position of 40 would be clamped to 30, and its picker
                // is rebuilt to 0..30.
                _micParams.lsTheta = PickedValue(_lsAnglePicker) / 2;
                _maxPerceived = Math.Min(_maxPerceived, _micParams.lsTheta);
                SetItems(_maxPerceivedPicker, Range(0, _micParams.lsTheta, 1, "0"));
                OnArrayChanged();
            };
            _micDistancePicker.OnItemChange += (s, e) =>
            {
                // Only the graph's distance changes; sources and array parameters are not
                // recomputed.
                _backEnd.UpdateGraphDistance(PickedValue(_micDistancePicker));
                ShowValues();
                Redraw();
            };
            _srcHeightPicker.OnItemChange += (s, e) =>
            {
                _backEnd.UpdateGraphSrcHeight(PickedValue(_srcHeightPicker));
                _backEnd.UpdateGraph();
                ShowValues();
                Redraw();
            };
            _micHeightPicker.OnItemChange += (s, e) =>
            {
                _micParams.micHeight = PickedValue(_micHeightPicker);
                _backEnd.UpdateGraphHeight(_micParams.micHeight);
                // Mic height feeds both the graph and the live array computation.
                _backEnd.updateMicHeight(_micParams.micHeight);
                OnArrayChanged();
            };
            _graphViewPicker.OnItemChange += (s, e) =>
            {
                // Only the graph depends on the chosen curve, so only it is redrawn.
                _graphType = _graphViewPicker.SelectedIndex;
                graphView.InvalidateSurface();
            };

            // The step is read on each use: 0.1 m in the large setup and 0.01 m otherwise,
            // matching the spacing picker's items.
            WireRow(_micSpacingSlider, _spacingDec, _spacingInc, _micSpacingPicker,
                () => _isLargeSetupSwitch.IsToggled ? 0.1 : 0.01, v => _micParams.micSpacing = v);
            WireRow(_angleBetweenMicSlider, _angleBetweenMicDec, _angleBetweenMicInc, _angleBetweenMicPicker,
                () => 1, v => _micParams.angleBtwMics = v);
            WireRow(_micRotationSlider, _micRotationDec, _micRotationInc, _micRotationPicker,
                () => 1, v => _micParams.micRotationAngle = v);
            WireRow(_xyAbSlider, _xyDec, _xyInc, _xyAbPicker, () => 0.01, v => _xyAbRatio = v);
            _leftPatternPicker.OnItemChange += (s, e) =>
            {
                // One chosen pattern is applied to both mics.
                double pattern = DesignerScenarios.userPolarPatternChoice((string)_leftPatternPicker.SelectedItem);
                _micParams.leftPolarPattern = pattern;
                _micParams.rightPolarPattern = pattern;
                OnArrayChanged();
            };
            _maxPerceivedPicker.OnItemChange += (s, e) =>
            {
                _maxPerceived = PickedValue(_maxPerceivedPicker);
                OnArrayChanged();
            };

            _isLargeSetupSwitch.Toggled += (s, e) =>
            {
                double oldRoomSize = _roomSize;
                // The large setup doubles the room. UpdateRoomSize receives both the old and the
                // new size.
                _roomSize = _isLargeSetupSwitch.IsToggled ? 2 * Constants.MAX_ROOM_SIZE : Constants.MAX_ROOM_SIZE;
                _coords.UpdateRoomSize(_roomSize, oldRoomSize, CanvasLength);
                _micSpacingSlider.Maximum = _isLargeSetupSwitch.IsToggled ? 9.9 : 0.99;
                // Leaving the large setup clamps the spacing, e.g. 5.0 m becomes 0.99 m. Distance
                // and height lists are rebuilt for the new room size.
                _micParams.micSpacing = Math.Min(_micParams.micSpacing, _micSpacingSlider.Maximum);
                SetItems(_micSpacingPicker, SpacingItems());
                SetItems(_firstPicker, DistanceItems());
                SetItems(_thirdPicker, HeightItems());
                OnArrayChanged();
            };
            _isAutoModeSwitch.Toggled += (s, e) =>
            {
                _isAuto = _isAutoModeSwitch.IsToggled;
                // The grids are rebuilt before the mode's layout fills them; OnArrayChanged then
                // runs DesignArray if auto mode is now on.
                CreatePerceivedViewGrid();
                CreateMicConfigGrid();
                FillMicLayout();
                OnArrayChanged();
            };
            _isAutoPitchSwitch.Toggled += (s, e) =>
            {
                _isAutoPitch = _isAutoPitchSwitch.IsToggled;
                // Auto pitch changes the layout only in auto mode. DesignArray reads _isAutoPitch
                // on every array change.
                if (_isAuto)
                {
                    CreateMicConfigGrid();
                    FillAutoLayout();
                }
                OnArrayChanged();
            };

            _presetPicker.OnItemChange += (s, e) =>
            {
                // SelectedIndex is -1 when nothing is selected, e.g. right after
                // ReloadPresets(-1).
                if (_presetPicker.SelectedIndex < 0)
                    return;
                // A preset sets only spacing, angle, pitch and patterns. In auto mode,
                // OnArrayChanged then runs DesignArray, which may replace the spacing and angle
                // again.
                CustomConfigParams preset = _presetList[_presetPicker.SelectedIndex];
                _micParams.micSpacing = preset.Spacing;
                _micParams.angleBtwMics = preset.MicAngle;
                _micParams.micRotationAngle = preset.Pitch;
                _micParams.leftPolarPattern = preset.LeftPattern;
                _micParams.rightPolarPattern = preset.RightPattern;
                OnArrayChanged();
            };
            _savePresetButton.Clicked += async (s, e) =>
            {
                string title = await DisplayPromptAsync("Save preset", "Title of the preset");
                // A cancelled prompt or a blank title saves nothing.
                if (string.IsNullOrWhiteSpace(title))
                    return;
                var preset = new CustomConfigParams
                {
                    Title = title.Trim(),
                    Spacing = _micParams.micSpacing,
                    MicAngle = _micParams.angleBtwMics,
                    Pitch = _micParams.micRotationAngle,
                    LeftPattern = _micParams.leftPolarPattern,
                    RightPattern = _micParams.rightPolarPattern
                };
                _presets.SavePreset(preset);
                // Reloading with the new Id selects the new row in the refreshed list. Since that
                // preset matches the current array, ShowValues then shows the delete button.
                ReloadPresets(preset.Id);
                ShowValues();
            };
            _deletePresetButton.Clicked += async (s, e) =>
            {
                if (_presetPicker.SelectedIndex < 0)
                    return;
                CustomConfigParams preset = _presetList[_presetPicker.SelectedIndex];
                // The preset is deleted only after the user confirms.
                if (!await DisplayAlert("Delete preset", "Delete the preset \"" + preset.Title + "\"?", "Delete", "Cancel"))
                    return;
                _presets.DeletePreset(preset);
                // After the delete nothing is selected, so ShowValues shows the save button.
                ReloadPresets(-1);
                ShowValues();
            };
        }

        /// <summary>
        /// Slider, step buttons and value picker of one row all set the same value; ShowValues
        /// then puts the other two in step.
        /// </summary>
        private void WireRow(Slider slider, CustomTriggerButton dec, CustomTriggerButton inc, CustomPicker picker, Func<double> step, Action<double> apply)
        {
            Action<double> set = value =>
            {
                // The value is clamped to the slider bounds, then snapped to the step. A spacing
                // of 0.237 with step 0.01 becomes 24 * 0.01 = 0.24. Rounding to 6 decimals trims
                // float tails left by the multiply.
                value = Math.Round(Math.Max(slider.Minimum, Math.Min(slider.Maximum, value)) / step()) * step();
                apply(Math.Round(value, 6));
                OnArrayChanged();
            };
            slider.ValueChanged += (s, e) =>
            {
                // ShowValues sets slider values. Without this guard, that would feed the synced
                // value back through set and OnArrayChanged again.
                if (!_isSyncing)
                    set(e.NewValue);
            };
            // The buttons step from the slider position, which ShowValues keeps equal to the
            // model. At a bound, the clamp in set holds the value there.
            dec.Clicked += (s, e) => set(slider.Value - step());
            inc.Clicked += (s, e) => set(slider.Value + step());
            picker.OnItemChange += (s, e) => set(PickedValue(picker));
        }

        private static double PickedValue(CustomPicker picker)
        {
            // Requires a selected item; items are invariant-culture strings from Range, so parsing
            // reverses the formatting.
            return double.Parse((string)picker.SelectedItem, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Selects the item nearest to the value, without raising OnItemChange.
        /// </summary>
        private static void SelectValue(CustomPicker picker, double value)
        {
            // Stays -1 for an empty picker, which leaves nothing selected.
            int nearest = -1;
            double best = double.MaxValue;
            for (int i = 0; i < picker.Count(); i++)
            {
                double distance = Math.Abs(double.Parse(picker.Items[i], CultureInfo.InvariantCulture) - value);
                // Strict < keeps the earlier item on a tie. A value of 0.237 in the 0.00..0.99
                // list picks "0.24".
                if (distance < best)
                {
                    best = distance;
                    nearest = i;
                }
            }
            picker.SelectedIndex = nearest;
        }

        private void ReloadPresets(int selectedId)
        {
            _presetList = _presets.GetPresets();
            SetItems(_presetPicker, _presetList.Select(p => p.Title));
            // FindIndex gives -1 when no preset has the Id, which clears the selection.
            _presetPicker.SelectedIndex = _presetList.FindIndex(p => p.Id == selectedId);
        }
        #endregion

        #region model updates
        /// <summary>
        /// Every change of the array: auto mode designs it first, then the back end takes the new
        /// parameters and every shown source is computed against them.
        /// </summary>
        private void OnArrayChanged()
        {
            if (_isAuto)
                DesignArray();
            _backEnd.updateMicParameters(_micParams);
            // Every shown source's result depends on the array, so all of them are recomputed.
            UpdateSources();
            ShowValues();
            Redraw();
        }

        /// <summary>
        /// A source moved (index), or the array moved or the selection changed (-1).
        /// </summary>
        private void OnSourceChanged(int index)
        {
            // In auto mode the design aims at the selected source, so any source change or new
            // selection may change the array, and the whole array path runs.
            if (_isAuto)
            {
                OnArrayChanged();
                return;
            }
            if (index < 0)
                UpdateSources();
            else
                UpdateSource(index);
            ShowValues();
            Redraw();
        }

        private void UpdateSources()
        {
            // Only the first _sourceCount slots are sent to the back end.
            for (int i = 0; i < _sourceCount; i++)
                UpdateSource(i);
        }

        private void UpdateSource(int index)
        {
            _backEnd.updateSrcPosition(index, _coords.GetRadiusM(index), _coords.GetAzimuth(index), _coords.GetZMCenter(index));
        }

        private void MoveSelectedSource(double distance, double azimuth)
        {
            _coords.SetPolarCoor(_selectedSource, distance, azimuth, _coords.GetElevation(_selectedSource), _roomSize, CanvasLength);
            OnSourceChanged(_selectedSource);
        }

        /// <summary>
        /// The pitch that points the array at the selected source's height.
        /// </summary>
        private double AutoPitch()
        {
            // The pitch is the rise from mic height to source height over GetRadiusM. A source 2 m
            // high and 2 m away, with the mic at 1 m, gives atan2(1, 2) = 26.57°, shown as 26.6.
            double rise = _coords.GetZMCenter(_selectedSource) - _micParams.micHeight;
            return Math.Round(GeometricFunctions.radToDeg(Math.Atan2(rise, _coords.GetRadiusM(_selectedSource))), 1);
        }

        /// <summary>
        /// Auto mode: the spacing and angle between the mics that place the selected source at the
        /// max perceived position. Where no angle is found the array stays as it was.
        /// </summary>
        private void DesignArray()
        {
            // The pitch is set first, so the request carries it.
            if (_isAutoPitch)
                _micParams.micRotationAngle = AutoPitch();
            MicArrayParameters request = _micParams;
            request.srcAngle = _coords.GetAzimuth(_selectedSource);
            request.srcDistance = _coords.GetRadiusM(_selectedSource);
            request.srcHeight = _coords.GetZMCenter(_selectedSource);
            request.xyAbRatio = _xyAbRatio;
            request.imageAngle = _maxPerceived;
            MicConfig config = DesignerScenarios.findMicConfig(request);
            // A centred source and a pure spaced pair (ratio 1) are answered without a search.
            _isDesignFound = config.angleFound || request.srcAngle == 0 || request.xyAbRatio == 1;
            // Otherwise spacing and angle stay as they were, and ShowValues shows N/A in the auto
            // readouts.
            if (_isDesignFound)
            {
                _micParams.micSpacing = config.spacing;
                _micParams.angleBtwMics = config.subtendedAngle;
            }
        }

        /// <summary>
        /// Puts every control in step with the model; no control handler runs meanwhile.
        /// </summary>
        private void ShowValues()
        {
            _isSyncing = true;
            int source = _selectedSource;
            // Count and selection are set first, so the source picker holds the current items
            // before its index is set.
            _srcNumPicker.SelectedIndex = _sourceCount - 1;
            _srcPicker.SelectedIndex = source;
            SelectValue(_firstPicker, _coords.GetRadiusM(source));
            SelectValue(_secondPicker, _coords.GetAzimuth(source));
            SelectValue(_thirdPicker, _coords.GetZMCenter(source));

            _micSpacingSlider.Value = _micParams.micSpacing;
            SelectValue(_micSpacingPicker, _micParams.micSpacing);
            _angleBetweenMicSlider.Value = _micParams.angleBtwMics;
            SelectValue(_angleBetweenMicPicker, _micParams.angleBtwMics);
            _micRotationSlider.Value = _micParams.micRotationAngle;
            SelectValue(_micRotationPicker, _micParams.micRotationAngle);
            _xyAbSlider.Value = _xyAbRatio;
            SelectValue(_xyAbPicker, _xyAbRatio);
            // FindIndex gives -1 when no listed name maps to the current left pattern, which
            // clears the picker.
            _leftPatternPicker.SelectedIndex = Array.FindIndex(DesignerScenarios.PolarPatternNames,
                name => DesignerScenarios.userPolarPatternChoice(name) == _micParams.leftPolarPattern);
            // lsTheta holds half the base, so it is doubled back to 60 or 90 to match the picker.
            SelectValue(_lsAnglePicker, _micParams.lsTheta * 2);
            SelectValue(_maxPerceivedPicker, _maxPerceived);

            // Back-end values are formatted in the invariant culture.
            _positionValue.Text = Format(_backEnd.GetPercievedAngle(source), "0.0");
            _ictdValue.Text = Format(_backEnd.GetICTD(source), "0.00");
            _icldValue.Text = Format(_backEnd.GetICLD(source), "0.0");

            _micRotationValLabel.Text = Format(_micParams.micRotationAngle, "0.0");
            _micSpacingValueAuto.Unit = _isDesignFound ? "m" : "";
            _micSpacingValueAuto.Text = _isDesignFound ? Format(_micParams.micSpacing, "0.00") : "N/A";
            _micRotationValueAuto.Unit = _isDesignFound ? "°" : "";
            _micRotationValueAuto.Text = _isDesignFound ? Format(_micParams.angleBtwMics, "0.0") : "N/A";
            _SRAValue.Text = _backEnd.GetSRA();

            // Delete shows while the array is the chosen preset, save once it differs.
            bool isPreset = _presetPicker.SelectedIndex >= 0 && IsCurrentArray(_presetList[_presetPicker.SelectedIndex]);
            _deletePresetButton.IsVisible = isPreset;
            _savePresetButton.IsVisible = !isPreset;
            _isSyncing = false;
        }

        private bool IsCurrentArray(CustomConfigParams preset)
        {
            // Doubles are compared within 1e-9; patterns are compared exactly.
            return Math.Abs(preset.Spacing - _micParams.micSpacing) < 1e-9
                && Math.Abs(preset.MicAngle - _micParams.angleBtwMics) < 1e-9
                && Math.Abs(preset.Pitch - _micParams.micRotationAngle) < 1e-9
                && preset.LeftPattern == _micParams.leftPolarPattern
                && preset.RightPattern == _micParams.rightPolarPattern;
        }

        private static string Format(double value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        private void Redraw()
        {
            canvasView.InvalidateSurface();
            outputView.InvalidateSurface();
            graphView.InvalidateSurface();
        }
        #endregion

        #region source canvas
        /// <summary>
        /// Where an object stands on the canvas, in model pixels: top view from above, side view
        /// with the distance to the front across and the height up.
        /// </summary>
        private SKPoint ModelPoint(int index)
        {
            if (!_isSideView)
            {
                // The top view uses the positions _coords keeps in model pixels.
                return index == ArrayIndex
                    ? new SKPoint((float)_coords.GetLastXPixCenter(), (float)_coords.GetLastYPixCenter())
                    : new SKPoint((float)_coords.GetXPixCenter(index), (float)_coords.GetYPixCenter(index));
            }
            // The side view places an object across by its forward distance, r * cos(azimuth). A
            // source 2 m away at 60° sits 1 m in front of the centre column, where the array
            // stands.
            double front = index == ArrayIndex ? 0 : _coords.GetRadiusM(index) * Math.Cos(GeometricFunctions.degToRad(_coords.GetAzimuth(index)));
            double height = index == ArrayIndex ? _micParams.micHeight : _coords.GetZMCenter(index);
            // Height is measured up from the bottom edge. In a 10 m room, a height of 1 m maps to
            // y = (10 - 1) * 1000 / 10 = 900.
            return new SKPoint((float)(CanvasLength / 2 + front * CanvasLength / _roomSize), (float)((_roomSize - height) * CanvasLength / _roomSize));
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear(AppColors.darkColor2.ToSKColor());
            // Drawing fits a square of the smaller canvas side. An 800 x 600 canvas gives side
            // 600, so model pixels are scaled by 0.6.
            float side = Math.Min(args.Info.Width, args.Info.Height);
            float scale = side / (float)CanvasLength;
            float perMetre = side / (float)_roomSize;

            using (var gridPaint = new SKPaint { Color = AppColors.gridDark.ToSKColor(), StrokeWidth = 1, IsAntialias = true })
            using (var arrayPaint = new SKPaint { Color = AppColors.accentLight.ToSKColor(), StrokeWidth = 3, IsAntialias = true, StrokeCap = SKStrokeCap.Round })
            using (var fillPaint = new SKPaint { Style = SKPaintStyle.Fill, IsAntialias = true })
            using (var strokePaint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = 3, IsAntialias = true })
            using (var textPaint = new SKPaint { Color = AppColors.accentLight.ToSKColor(), Typeface = App.Typeface, IsAntialias = true, TextAlign = SKTextAlign.Center })
            using (var roomPaint = new SKPaint { Color = AppColors.baseColor.ToSKColor() })
            {
                canvas.DrawRect(0, 0, side, side, roomPaint);
                // One grid line per whole metre in each direction, from 0 to the room size.
                for (int metre = 0; metre <= _roomSize; metre++)
                {
                    canvas.DrawLine(metre * perMetre, 0, metre * perMetre, side, gridPaint);
                    canvas.DrawLine(0, metre * perMetre, side, metre * perMetre, gridPaint);
                }

                // The array: its two capsules at their spacing, each with its direction.
                SKPoint array = ModelPoint(ArrayIndex);
                array = new SKPoint(array.X * scale, array.Y * scale);
                float halfSpacing = (float)(_micParams.micSpacing / 2 * perMetre);
                float arm = (float)(ObjectSizeM * perMetre);
                // sign -1 draws the left capsule and +1 the right one.
                for (int sign = -1; sign <= 1; sign += 2)
                {
                    var capsule = new SKPoint(array.X + sign * halfSpacing, array.Y);
                    double direction = GeometricFunctions.degToRad(sign * _micParams.angleBtwMics / 2);
                    double pitch = _isSideView ? GeometricFunctions.degToRad(_micParams.micRotationAngle) : 0;
                    // In the top view, each capsule's line leans ±angleBtwMics/2 from straight up,
                    // which is the forward direction. In the side view, both lines start at the
                    // array centre and rise by the pitch, so they overlap.
                    var tip = _isSideView
                        ? new SKPoint(array.X + (float)(arm * Math.Cos(pitch)), array.Y - (float)(arm * Math.Sin(pitch)))
                        : new SKPoint(capsule.X + (float)(arm * Math.Sin(direction)), capsule.Y - (float)(arm * Math.Cos(direction)));
                    canvas.DrawLine(_isSideView ? array : capsule, tip, arrayPaint);
                    canvas.DrawCircle(_isSideView ? array : capsule, arm / 4, arrayPaint);
                }

                float radius = (float)(ObjectSizeM / 2 * perMetre);
                // The number's baseline is moved down a third of the text size so the digit sits
                // near the circle's centre.
                textPaint.TextSize = radius * 1.1f;
                for (int i = 0; i < _sourceCount; i++)
                {
                    SKPoint model = ModelPoint(i);
                    var centre = new SKPoint(model.X * scale, model.Y * scale);
                    bool isSelected = i == _selectedSource;
                    fillPaint.Color = (isSelected ? AppColors.sourcesSelected[i] : AppColors.sourcesUnselected[i]).ToSKColor();
                    strokePaint.Color = (isSelected ? AppColors.sourcesStrokeSelected[i] : AppColors.sourcesStrokeUnselected[i]).ToSKColor();
                    canvas.DrawCircle(centre, radius, fillPaint);
                    canvas.DrawCircle(centre, radius, strokePaint);
                    canvas.DrawText((i + 1).ToString(CultureInfo.InvariantCulture), centre.X, centre.Y + textPaint.TextSize / 3, textPaint);
                }
            }
        }

        /// <summary>
        /// Pressing a source selects it and dragging moves it (top view: azimuth and distance,
        /// side view: height); dragging the array in the top view moves the listener.
        /// </summary>
        private void OnCanvasTouch(object sender, TouchActionEventArgs args)
        {
            // Touch locations and Width/Height are both in device-independent units, so side maps
            // a touch onto the model square the same way the paint handler scales pixels.
            double side = Math.Min(canvasView.Width, canvasView.Height);
            // Before layout the size is zero, and touches are ignored.
            if (side <= 0)
                return;
            double x = Math.Max(0, Math.Min(CanvasLength, args.Location.X * CanvasLength / side));
            double y = Math.Max(0, Math.Min(CanvasLength, args.Location.Y * CanvasLength / side));
            double reach = ObjectSizeM * CanvasLength / _roomSize;

            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    _draggedObject = -1;
                    // Sources and the array are hit-tested in the current view, and the nearest
                    // object within reach wins. OrderBy is stable, so on a tie the lower index
                    // wins. The array cannot be picked in the side view.
                    var hits = Enumerable.Range(0, _sourceCount).Append(ArrayIndex)
                        .Select(i => new { Index = i, Distance = SKPoint.Distance(ModelPoint(i), new SKPoint((float)x, (float)y)) })
                        .Where(hit => hit.Distance <= reach && !(_isSideView && hit.Index == ArrayIndex))
                        .OrderBy(hit => hit.Distance);
                    if (!hits.Any())
                        return;
                    _draggedObject = hits.First().Index;
                    // Pressing the array does not change the selected source.
                    if (_draggedObject != ArrayIndex)
                    {
                        _selectedSource = _draggedObject;
                        OnSourceChanged(-1);
                    }
                    break;
                case TouchActionType.Moved:
                    if (_draggedObject == ArrayIndex)
                    {
                        // Source positions are relative to the array, so moving it recomputes
                        // every source.
                        _coords.SetLastXYPixelCenter(x, y, _roomSize, CanvasLength);
                        OnSourceChanged(-1);
                    }
                    else if (_draggedObject >= 0 && _isSideView)
                    {
                        // This reverses ModelPoint's height mapping: y = 900 in a 10 m room sets a
                        // height of 1 m.
                        _coords.SetZMeterCenter(_draggedObject, _roomSize - y * _roomSize / CanvasLength, _roomSize, CanvasLength);
                        OnSourceChanged(_draggedObject);
                    }
                    else if (_draggedObject >= 0)
                    {
                        // Offsets are taken from the array. ahead flips y because screen y grows
                        // downward.
                        double right = x - _coords.GetLastXPixCenter();
                        double ahead = _coords.GetLastYPixCenter() - y;
                        double distance = Math.Sqrt(right * right + ahead * ahead) * _roomSize / CanvasLength;
                        // Straight ahead gives 0° and straight to the right gives 90°. An ahead of
                        // 100 model pixels in a 10 m room gives 1 m at 0°.
                        double azimuth = GeometricFunctions.radToDeg(Math.Atan2(right, ahead));
                        _coords.SetPolarCoor(_draggedObject, distance, azimuth, _coords.GetElevation(_draggedObject), _roomSize, CanvasLength);
                        OnSourceChanged(_draggedObject);
                    }
                    break;
                default:
                    // A release, a cancel or any other action ends the drag.
                    _draggedObject = -1;
                    break;
            }
        }
        #endregion

        #region perceived view
        /// <summary>
        /// The loudspeaker base at plus and minus theta and each shown source's perceived image as
        /// a dot in its colour, the selected one larger and outlined.
        /// </summary>
        private void OnOutputViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear(AppColors.baseColor.ToSKColor());
            float width = args.Info.Width, height = args.Info.Height;
            // The listener sits near the bottom centre, and the radius fits both the width and the
            // height.
            var listener = new SKPoint(width / 2, height * 0.92f);
            float radius = Math.Min(width * 0.45f, height * 0.8f);
            // Zero degrees points straight up and positive angles point to the right, matching the
            // azimuth used for sources.
            Func<double, float, SKPoint> onArc = (degrees, r) => new SKPoint(
                listener.X + r * (float)Math.Sin(GeometricFunctions.degToRad(degrees)),
                listener.Y - r * (float)Math.Cos(GeometricFunctions.degToRad(degrees)));

            using (var linePaint = new SKPaint { Color = AppColors.gridDark.ToSKColor(), Style = SKPaintStyle.Stroke, StrokeWidth = 2, IsAntialias = true })
            using (var speakerPaint = new SKPaint { Color = AppColors.accentBlue.ToSKColor(), IsAntialias = true })
            using (var dotPaint = new SKPaint { IsAntialias = true })
            using (var strokePaint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = 3, IsAntialias = true })
            {
                double theta = _micParams.lsTheta;
                var arc = new SKRect(listener.X - radius, listener.Y - radius, listener.X + radius, listener.Y + radius);
                // Skia measures arc angles clockwise from the +x axis, so -90 is straight up. With
                // theta 30 the arc starts at -120 and sweeps 60.
                canvas.DrawArc(arc, (float)(-90 - theta), (float)(2 * theta), false, linePaint);
                float speaker = radius * 0.08f;
                foreach (double angle in new[] { -theta, theta })
                {
                    SKPoint at = onArc(angle, radius);
                    canvas.DrawLine(listener, at, linePaint);
                    canvas.DrawRect(at.X - speaker, at.Y - speaker, 2 * speaker, 2 * speaker, speakerPaint);
                }
                canvas.DrawCircle(listener, speaker / 2, speakerPaint);

                for (int i = 0; i < _sourceCount; i++)
                {
                    double perceived = _backEnd.GetPercievedAngle(i);
                    // Sources with no perceived angle (NaN) are left out.
                    if (double.IsNaN(perceived))
                        continue;
                    bool isSelected = i == _selectedSource;
                    // Dots sit at 0.85 of the radius, inside the speaker arc.
                    SKPoint at = onArc(perceived, radius * 0.85f);
                    dotPaint.Color = (isSelected ? AppColors.sourcesSelected[i] : AppColors.sourcesUnselected[i]).ToSKColor();
                    canvas.DrawCircle(at, isSelected ? speaker : speaker * 0.7f, dotPaint);
                    if (isSelected)
                    {
                        strokePaint.Color = AppColors.sourcesStrokeSelected[i].ToSKColor();
                        canvas.DrawCircle(at, speaker, strokePaint);
                    }
                }
            }
        }
        #endregion

        #region graph view
        /// <summary>
        /// The chosen curve over source angles -90..89: the localisation curve, ICTD or ICLD.
        /// </summary>
        private void OnGraphViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear(AppColors.baseColor.ToSKColor());
            float width = args.Info.Width, height = args.Info.Height;
            float textSize = Math.Max(10, Math.Min(width, height) / 22);
            var plot = new SKRect(textSize * 4, textSize * 1.5f, width - textSize * 1.5f, height - textSize * 3.5f);

            double limit = _micParams.lsTheta;
            // The localisation curve spans ±lsTheta; ICTD spans 0..2 and ICLD spans 0..20.
            double minimum = _graphType == 0 ? -limit : 0;
            double maximum = _graphType == 0 ? limit : _graphType == 1 ? 2 : 20;
            string title = _graphType == 0 ? "Perceived position (°)" : _graphType == 1 ? "ICTD (ms)" : "ICLD (dB)";
            // Maps source angles -90..90 across the plot, with 0 at the middle.
            Func<double, float> toX = angle => plot.Left + (float)((angle + 90) / 180) * plot.Width;
            Func<double, float> toY = value => plot.Bottom - (float)((value - minimum) / (maximum - minimum)) * plot.Height;

            using (var axisPaint = new SKPaint { Color = AppColors.accentText.ToSKColor(), StrokeWidth = 2, IsAntialias = true })
            using (var gridPaint = new SKPaint { Color = AppColors.gridDark.ToSKColor(), StrokeWidth = 1, IsAntialias = true })
            using (var textPaint = new SKPaint { Color = AppColors.accentText.ToSKColor(), TextSize = textSize, Typeface = App.Typeface, IsAntialias = true, TextAlign = SKTextAlign.Center })
            using (var curvePaint = new SKPaint { Color = AppColors.accentBlue.ToSKColor(), Style = SKPaintStyle.Stroke, StrokeWidth = 3, IsAntialias = true })
            using (var curve = new SKPath())
            {
                // Five grid lines in each direction at quarter steps; the angles are -90, -45, 0,
                // 45 and 90.
                for (int step = 0; step <= 4; step++)
                {
                    double angle = -90 + step * 45;
                    double value = minimum + step * (maximum - minimum) / 4;
                    canvas.DrawLine(toX(angle), plot.Top, toX(angle), plot.Bottom, gridPaint);
                    canvas.DrawLine(plot.Left, toY(value), plot.Right, toY(value), gridPaint);
                    canvas.DrawText(Format(angle, "0"), toX(angle), plot.Bottom + textSize * 1.2f, textPaint);
                    // Value labels are right-aligned against the axis, then alignment is restored
                    // so the next angle label is centred.
                    textPaint.TextAlign = SKTextAlign.Right;
                    canvas.DrawText(Format(value, "0.#"), plot.Left - textSize * 0.3f, toY(value) + textSize / 3, textPaint);
                    textPaint.TextAlign = SKTextAlign.Center;
                }
                canvas.DrawLine(plot.Left, plot.Bottom, plot.Right, plot.Bottom, axisPaint);
                canvas.DrawLine(plot.Left, plot.Top, plot.Left, plot.Bottom, axisPaint);
                canvas.DrawText("Source angle (°)", plot.MidX, height - textSize * 0.8f, textPaint);
                canvas.DrawText(title, plot.MidX, textSize * 1.1f, textPaint);

                // Index i stands for source angle i - 90, covering -90..89. Values outside the
                // axis range are clamped to its edge.
                for (int i = 0; i < 180; i++)
                {
                    double value = _graphType == 0 ? _backEnd.GetPercievedAngleGraph(i)
                        : _graphType == 1 ? _backEnd.GetICTDGraph(i) : _backEnd.GetICLDGraph(i);
                    var point = new SKPoint(toX(i - 90), toY(Math.Max(minimum, Math.Min(maximum, value))));
                    if (i == 0)
                        curve.MoveTo(point);
                    else
                        curve.LineTo(point);
                }
                canvas.DrawPath(curve, curvePaint);
            }
        }
        #endregion
    }
}
