/*
 * Builds a slide-out menu of three bold labels stacked in equal-height rows over one shared
 * background box. The constructor creates the labels and fills the grid. One tap recognizer sends
 * each label tap to a matching public event. ChangeFontSize restyles the labels and rebuilds the
 * row definitions.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace MARRS
{
	public class FlyoutMenu : ContentView
	{
		BoxView _background;
		Grid _layout;
		Label _sourceView;
		Label _graphView;
		Label _about;
		double _fontSize;

		public event EventHandler OnSourceClick;
		public event EventHandler OnGraphClick;
		public event EventHandler OnAboutClick;

		public FlyoutMenu()
		{
			// The starting size must be read before BuildLabel runs, because each label takes
			// _fontSize when it is created.
			_fontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			
			_background = new BoxView
			{
				BackgroundColor = AppColors.accentDark
			};

			_sourceView = BuildLabel("SOURCE VIEW");
			_graphView = BuildLabel("GRAPH VIEW");
			_about = BuildLabel("ABOUT MARRS");

			_layout = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
			};

			// Defines the three rows before children are placed into rows 0 to 2.
			BuildGrid();

			_layout.Children.Add(_background, 0, 0);
			_layout.Children.Add(_sourceView, 0, 0);
			_layout.Children.Add(_graphView, 0, 1);
			_layout.Children.Add(_about, 0, 2);

			// The background is added first and spans all three rows, so it sits beneath every
			// label and fills the whole menu.
			Grid.SetRowSpan(_background, 3);

			var tap = new TapGestureRecognizer();
			// One recognizer is shared by all labels, so the sender tells them apart.
			tap.Tapped += delegate (object sender, EventArgs e)
			{
				// Handlers are raised with this menu as sender, not the label; an event with no
				// subscribers is skipped by the null-conditional call.
				if (sender.Equals(_sourceView))
				{
					OnSourceClick?.Invoke(this, EventArgs.Empty);
				}
				if (sender.Equals(_graphView))
				{
					OnGraphClick?.Invoke(this, EventArgs.Empty);
				}
				if (sender.Equals(_about))
				{
					OnAboutClick?.Invoke(this, EventArgs.Empty);
				}
			};
			_sourceView.GestureRecognizers.Add(tap);
			_graphView.GestureRecognizers.Add(tap);
			_about.GestureRecognizers.Add(tap);

			Content = _layout;
		}

		/// <summary>
		/// The labels take the new size and the row layout is rebuilt.
		/// </summary>
		public void ChangeFontSize(double newFontSize)
		{
			_fontSize = newFontSize;
			_sourceView.FontSize = _graphView.FontSize = _about.FontSize = _fontSize;
			BuildGrid();
		}

		Label BuildLabel(string text)
		{
			return new Label
			{
				Text = text,
				FontSize = _fontSize,
				FontAttributes = FontAttributes.Bold,
				TextColor = AppColors.accentLight,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
			};
		}

		void BuildGrid()
		{
			// Clearing first keeps the grid at exactly three rows however often ChangeFontSize
			// calls this.
			_layout.RowDefinitions.Clear();
			_layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			_layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			_layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
		}
	}
}
