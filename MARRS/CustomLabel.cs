/*
 * Value display: a centred label over a rounded dark box, showing a text followed by its unit.
 * Text and unit can each be changed later, and both setters rebuild the shown string the same way
 * the constructor does.
 */
using Xamarin.Forms;

namespace MARRS{
	public class CustomLabel : ContentView{
		private Grid _baseGrid;
		private Label _label;
		private string _labelText;
		private BoxView _background;
		private string _unit;

		public CustomLabel(string text, string unit, double fontSize){
			_unit = unit;
			_labelText = text;
			// A lone "-" marks no value and is shown without its unit; text "12.5" with unit "cm"
			// shows "12.5 cm".
			string label = (text != "-") ? _labelText + " " + unit : _labelText;

			_label = new Label(){
				Text = label,
				FontSize = fontSize,
				TextColor = AppColors.accentText,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};

			_background = new BoxView(){
				BackgroundColor = AppColors.darkColor2,
				CornerRadius = 5,
			};

			_baseGrid = new Grid(){
				RowSpacing = 0,
				ColumnSpacing = 0
			};

			// The 2-pixel rows above and below leave a gap around the box, which sits with the
			// label in the middle row.
			_baseGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(2, GridUnitType.Absolute)});
			_baseGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(1, GridUnitType.Star)});
			_baseGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(2, GridUnitType.Absolute)});

			_baseGrid.Children.Add(_background, 0, 1);
			_baseGrid.Children.Add(_label, 0, 1);

			Content = _baseGrid;
		}

		public string Text{
			get { return _labelText; }
			set {
				_labelText = value;
				_label.Text = (_labelText != "-") ? _labelText + " " + _unit : _labelText;
			}
		}

		public string Unit {
			get { return _unit; }
			set {
				_unit = value;
				_label.Text = (_labelText != "-") ? _labelText + " " + _unit : _labelText;
			}
		}
	}
}
