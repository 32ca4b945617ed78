/*
 * Dropdown-style selector drawn as a rounded box with a text label and a triangle, laid over an
 * invisible Picker in the same grid cell. Tapping the box focuses the hidden Picker, which opens
 * its selection list; the label then follows the selection, adding the unit when one is set and
 * showing "-" when nothing is selected. Closing the list raises OnItemChange. Both constructors
 * create the label and Picker first and then call Init, which builds the layout and attaches the
 * handlers to those fields.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms; // add this to get the picker class
using Xamarin.Essentials;

namespace MARRS {

	public class CustomPicker : ContentView {
		private Grid _baseGrid, _triangleGrid;
		private Label _label;
		private Picker _picker;
		private BoxView _background;
		private TriangleView _triangle;
		private string _labelText;
		private event EventHandler _onItemChange;
		private string _unit;
		private bool _allowFocusOnDisabled;

		public event EventHandler OnItemChange {
			add => _onItemChange += value;
			remove => _onItemChange -= value;
		}

		/// <summary>
		/// Starts with no items and the label showing "-"; items come later through Add, and the
		/// label uses accentLight rather than accentText.
		/// </summary>
		public CustomPicker(string title, string unit, double fontSize, bool allowFocusOnDisabled) {
			_unit = unit;
			_allowFocusOnDisabled = allowFocusOnDisabled;

			_label = new Label() {
				Text = "-",
				FontSize = fontSize,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = AppColors.accentLight
			};

			_picker = new Picker() {
				Title = title,
				TitleColor = AppColors.accentBlue,
				IsVisible = false
			};
			Init();
		}

		/// <summary>
		/// Fills the Picker from pickerValues and selects selectedValue, which must be a valid
		/// index into the list; no unit is used, so the label shows the item alone.
		/// </summary>
		public CustomPicker(List<string> pickerValues, int selectedValue, string title, double fontSize, bool allowFocusOnDisabled) {
			_unit = "";
			_allowFocusOnDisabled = allowFocusOnDisabled;

			_label = new Label() {
				Text = pickerValues[selectedValue],
				FontSize = fontSize,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = AppColors.accentText
			};

			_picker = new Picker() {
				Title = title,
				TitleColor = AppColors.accentBlue,
				IsVisible = false
			};

			foreach (string item in pickerValues) {
				_picker.Items.Add(item);
			}
			_picker.SelectedIndex = selectedValue;
			Init();
		}

		private void Init() {
			_background = new BoxView() {
				BackgroundColor = AppColors.darkColor2,
				CornerRadius = 5,
			};

			_triangle = new TriangleView();

			_baseGrid = new Grid() {
				RowSpacing = 0,
				ColumnSpacing = 0
			};

			// Screens shorter than 700 get 1-pixel borders and a triangle inset inside its own
			// grid; taller ones get 2-pixel borders and the triangle fills the whole 20-pixel
			// column.
			if (App.ScreenHeight < 700) {
				_baseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });
				_baseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				_baseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });
				_baseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				_baseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) });

				_triangleGrid = new Grid() {
					RowSpacing = 0,
					ColumnSpacing = 0
				};

				// Margins of 6 pixels on the top, left and right and 3 pixels below shrink the
				// triangle inside the 20-pixel column.
				_triangleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6, GridUnitType.Absolute) });
				_triangleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				_triangleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Absolute) });
				_triangleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Absolute) });
				_triangleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				_triangleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Absolute) });

				_triangleGrid.Children.Add(_triangle, 1, 1);

				_baseGrid.Children.Add(_background, 0, 1);
				_baseGrid.Children.Add(_label, 0, 1);
				_baseGrid.Children.Add(_picker, 0, 1);
				_baseGrid.Children.Add(_triangleGrid, 1, 1);
			} else {

				_baseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Absolute) });
				_baseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
				_baseGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Absolute) });
				_baseGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
				_baseGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(20, GridUnitType.Absolute) });

				_baseGrid.Children.Add(_background, 0, 1);
				_baseGrid.Children.Add(_label, 0, 1);
				_baseGrid.Children.Add(_picker, 0, 1);
				_baseGrid.Children.Add(_triangle, 1, 1);
			}
			// The background spans both columns so the box also runs under the triangle.
			Grid.SetColumnSpan(_background, 2);

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (s, e) => {
				// With nothing selected the list opens only if allowFocusOnDisabled is true, so a
				// picker built by the first constructor ignores taps until an item is selected
				// unless that flag is set.
				if (_picker.SelectedIndex != -1 || _allowFocusOnDisabled)
					_picker.Focus();
			};
			_baseGrid.GestureRecognizers.Add(tapGestureRecognizer);

			// Runs when the list closes: refreshes the label from the chosen item and raises
			// OnItemChange even if the selection did not change.
			_picker.Unfocused += (s, e) => {
				if (_picker.SelectedItem != null) {
					if(_unit != "") {
						_label.Text = _picker.SelectedItem + " " + _unit;
					} else {
						_label.Text = _picker.SelectedItem.ToString();
					}
				}
				_onItemChange?.Invoke(this, EventArgs.Empty);

			};

			// Also catches selections made from code, which update the label but do not raise
			// OnItemChange; an index of -1 resets the label to "-".
			_picker.SelectedIndexChanged += (s, e) => {
				if (_picker.SelectedIndex == -1) {
					_label.Text = "-";
				} else {
					if (_unit != "") {
						_label.Text = _picker.SelectedItem.ToString() + " " + _unit;
					} else {
						_label.Text = _picker.SelectedItem.ToString();
					}
				}
			};
			Content = _baseGrid;
		}
		public void SetPickerColour(Color newCol) {
			_background.BackgroundColor = newCol;
		}
		public void Clear() {
			_picker.Items.Clear();
		}

		public void Add(string val) {
			_picker.Items.Add(val);
		}

		public int Count() {
			return _picker.Items.Count;
		}

		public int SelectedIndex {
			get { return _picker.SelectedIndex; }
			set { _picker.SelectedIndex = value; }
		}

		/// <summary>
		/// Returns the Picker's own item list, so changes made through it alter the choices
		/// directly.
		/// </summary>
		public IList<string> Items {
			get { return _picker.Items; }
		}

		public object SelectedItem {
			get { return _picker.SelectedItem; }
			set { _picker.SelectedItem = value; }
		}

		/// <summary>
		/// Refreshes the label only when an item is selected and the new unit is non-empty;
		/// otherwise the label keeps its current text until the selection next changes.
		/// </summary>
		public string Unit {
			get { return _unit; }
			set {
				_unit = value;
				if (_picker.SelectedIndex > -1 && _unit != "") {
					_label.Text = _picker.SelectedItem + " " + _unit;
				}
			}
		}

		public string PickerTitle {
			get {return _picker.Title;}
			set { _picker.Title = value; }
		}
	}
}
