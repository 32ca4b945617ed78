/*
 * Tappable toggle row: a text label with a thin bar on its left and a small square indicator on
 * its right that turns accentBlue when on. A tap flips the state and raises Toggled, but only
 * while IsActive is true. State and IsToggled set the same value from code and also raise Toggled,
 * and the constructor builds the whole layout and tap handling once.
 */
using System;
using Xamarin.Forms;

namespace MARRS{
	public class CustomSwitch : ContentView{
		private Label _label;
		private Grid _baseGrid;
		private BoxView _circle;
		private BoxView _line;
		private bool _state;
		private event EventHandler _toggled;
		private bool _isActive = true;


		public CustomSwitch(string text, double fontSize){
			_label = new Label(){
				Text = text,
				FontSize = fontSize,
				TextColor = AppColors.accentText,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};


			_circle = new BoxView(){
				CornerRadius = 5,
				BackgroundColor = AppColors.gridDark,
			};

			_line = new BoxView(){
				BackgroundColor = AppColors.darkColor2,
			};

			_baseGrid = new Grid(){
				RowSpacing = 0,
				ColumnSpacing = 0
			};

			// The 10-pixel middle row and 10-pixel fourth column form the indicator's cell, padded
			// by 5-pixel columns on each side; with corner radius 5 the 10x10 box is drawn as a
			// circle.
			_baseGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(1, GridUnitType.Star)});
			_baseGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(10, GridUnitType.Absolute)});
			_baseGrid.RowDefinitions.Add(new RowDefinition{Height = new GridLength(1, GridUnitType.Star)});
			_baseGrid.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(2, GridUnitType.Absolute)});
			_baseGrid.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)});
			_baseGrid.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(5, GridUnitType.Absolute)});
			_baseGrid.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(10, GridUnitType.Absolute)});
			_baseGrid.ColumnDefinitions.Add(new ColumnDefinition{Width = new GridLength(5, GridUnitType.Absolute)});
			_baseGrid.Children.Add(_label, 0, 0);
			// The line sits in the 2-pixel first column across all rows, forming a vertical bar at
			// the label's left edge.
			_baseGrid.Children.Add(_line, 0, 0);
			_baseGrid.Children.Add(_circle, 3, 1);
			Grid.SetRowSpan(_label, 3);
			Grid.SetRowSpan(_line, 3);
			Grid.SetColumnSpan(_label, 2);

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (s, e) => {
				if(_isActive) {
					_state = (!_state);
					_circle.BackgroundColor = (_state == true) ? AppColors.accentBlue : AppColors.gridDark;
					_toggled?.Invoke(this, EventArgs.Empty);

					BackgroundColor = AppColors.darkColor2;
					// The background flashes dark for 80 ms as tap feedback; returning false stops
					// the timer after its single run.
					Device.StartTimer(TimeSpan.FromMilliseconds(80), () =>
					{
						BackgroundColor = Color.Transparent;
						return false;
					});
				}
			};
			_baseGrid.GestureRecognizers.Add(tapGestureRecognizer);

			Content = _baseGrid;
		}


		/// <summary>
		/// State and IsToggled behave alike: each recolours the indicator and raises Toggled even
		/// when the value is unchanged, and neither checks IsActive.
		/// </summary>
		public bool State {
			get { return _state; }
			set { 
				_state = value;
				_circle.BackgroundColor = (_state == true) ? AppColors.accentBlue : AppColors.gridDark;
				_toggled?.Invoke(this, EventArgs.Empty);
			}
		}
		public bool IsToggled {
			get { return _state; }
			set { 
				_state = value;
				_circle.BackgroundColor = (_state == true) ? AppColors.accentBlue : AppColors.gridDark;
				_toggled?.Invoke(this, EventArgs.Empty);
			}
		}
		public bool IsActive {
			get { return _isActive; }
			set { 
				// Inactive dims the label to gridDark and blocks taps, while the indicator keeps
				// showing the current state.
				_isActive = value;
				_circle.BackgroundColor = (_state == true) ? AppColors.accentBlue : AppColors.gridDark;
				_label.TextColor = (_isActive == true) ? AppColors.accentText : AppColors.gridDark;
			}
		}
		public event EventHandler Toggled {
			add => _toggled += value;
			remove => _toggled -= value;
		}
	}
}
