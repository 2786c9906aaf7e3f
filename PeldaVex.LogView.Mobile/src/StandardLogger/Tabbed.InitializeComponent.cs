/*
 * Builds the tabbed log viewer in code: a title bar showing read state and progress, chart axes
 * and series templates in page resources, then five tabs in order: selection with a read button, Y
 * axis 1 options, chart, Y axis 2 options and table. Controls reach the binding context through
 * bindings and Caliburn.Micro messages.
 */
using PeldaVex.LogView.Mobile.Controls;
using PeldaVex.LogView.Mobile.Helpers;
using PeldaVex.Mobile.Common;
using PeldaVex.Mobile.Common.Controls;
using PeldaVex.Mobile.Common.Converters;
using Syncfusion.XForms.Backdrop;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeldaVex.LogView.Mobile.StandardLogger
{
    public partial class Tabbed : TabbedPage
    {
        /// <summary>
        /// StandardLogger is assigned first because the progress converter's maximum binding uses
        /// it as source.
        /// </summary>
        private void InitializeComponent()
        {
            StandardLogger = this;

            SetValue(TabbedPage.BarTextColorProperty, Color.Black);
            SetDynamicResource(TabbedPage.SelectedTabColorProperty, "Accent");
            SetDynamicResource(TabbedPage.BarBackgroundColorProperty, "NavBarBackground");

            // Title bar with name, spinner and read progress
            var titleGrid = new Grid();
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var titleStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, "DisplayName");
            titleStack.Children.Add(titleLabel);
            titleGrid.Children.Add(titleStack);

            var spinner = new Spinner();
            Grid.SetColumn(spinner, 1);
            Grid.SetRow(spinner, 0);
            spinner.Margin = new Thickness(0, 0, 16, 0);
            spinner.SetBinding(Spinner.ShouldSpinProperty, "IsReading");
            spinner.SetBinding(VisualElement.IsVisibleProperty, "IsReading");
            spinner.SetValue(Spinner.SpinnerSizeProperty, 24d);
            spinner.HorizontalOptions = LayoutOptions.End;
            titleGrid.Children.Add(spinner);

            var progressStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(progressStack, 0);
            Grid.SetColumnSpan(progressStack, 2);
            Grid.SetRow(progressStack, 1);
            progressStack.SetBinding(VisualElement.IsVisibleProperty, "IsReading");

            var progressBar = new ProgressBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 16, 0)
            };
            var progressConverter = new ProgressConverter();
            progressConverter.SetBinding(ProgressConverter.ProgresMaxProperty, new Binding("BindingContext.ProgressMax", source: StandardLogger));
            progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("Progress", converter: progressConverter));
            progressStack.Children.Add(progressBar);
            titleGrid.Children.Add(progressStack);

            NavigationPage.SetTitleView(this, titleGrid);

            // Page resources
            Resources.Add("NegateBooleanConverter", new NegateBooleanConverter());

            var yAxis1 = new Syncfusion.SfChart.XForms.NumericalAxis();
            yAxis1.SetValue(Syncfusion.SfChart.XForms.NumericalAxis.RangePaddingProperty, Syncfusion.SfChart.XForms.NumericalPadding.Normal);
            var yAxis1LabelStyle = new Syncfusion.SfChart.XForms.ChartAxisLabelStyle();
            yAxis1LabelStyle.SetValue(Syncfusion.SfChart.XForms.ChartAxisLabelStyle.LabelsPositionProperty, Syncfusion.SfChart.XForms.AxisElementPosition.Inside);
            yAxis1.SetValue(Syncfusion.SfChart.XForms.ChartAxis.LabelStyleProperty, yAxis1LabelStyle);
            Resources.Add("YAxis1", yAxis1);

            var yAxis2 = new Syncfusion.SfChart.XForms.NumericalAxis();
            yAxis2.SetValue(Syncfusion.SfChart.XForms.NumericalAxis.RangePaddingProperty, Syncfusion.SfChart.XForms.NumericalPadding.Normal);
            yAxis2.SetValue(Syncfusion.SfChart.XForms.ChartAxis.OpposedPositionProperty, true);
            var yAxis2LabelStyle = new Syncfusion.SfChart.XForms.ChartAxisLabelStyle();
            yAxis2LabelStyle.SetValue(Syncfusion.SfChart.XForms.ChartAxisLabelStyle.LabelsPositionProperty, Syncfusion.SfChart.XForms.AxisElementPosition.Inside);
            yAxis2.SetValue(Syncfusion.SfChart.XForms.ChartAxis.LabelStyleProperty, yAxis2LabelStyle);
            Resources.Add("YAxis2", yAxis2);

            var fastSeriesTemplate = new DataTemplate(LoadFastSeriesTemplate);
            Resources.Add("FastSeriesTemplate", fastSeriesTemplate);
            var barTemplate = new DataTemplate(LoadBarTemplate);
            Resources.Add("BarTemplate", barTemplate);
            var pointTemplate = new DataTemplate(LoadPointTemplate);
            Resources.Add("PointTemplate", pointTemplate);
            var fastSeriesTemplate2 = new DataTemplate(LoadFastSeriesTemplate2);
            Resources.Add("FastSeriesTemplate2", fastSeriesTemplate2);
            var barTemplate2 = new DataTemplate(LoadBarTemplate2);
            Resources.Add("BarTemplate2", barTemplate2);
            var pointTemplate2 = new DataTemplate(LoadPointTemplate2);
            Resources.Add("PointTemplate2", pointTemplate2);

            var seriesSelector = new SeriesSelector
            {
                BarSeries = barTemplate,
                FastLinesSeries = fastSeriesTemplate,
                BarSeries2 = barTemplate2,
                FastLinesSeries2 = fastSeriesTemplate2
            };
            Resources.Add("SeriesSelector", seriesSelector);

            // Selection page
            var selectPage = new ContentPage
            {
                Title = Metertool.Localization.Resources.Select,
                IconImageSource = CreateTabIcon("\uDB83\uDC51")
            };

            var selectGrid = new Grid();
            selectGrid.ColumnDefinitions.Add(new ColumnDefinition());
            selectGrid.ColumnDefinitions.Add(new ColumnDefinition());
            selectGrid.RowDefinitions.Add(new RowDefinition());
            selectGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });

            var bottomFrame = new Frame
            {
                Margin = new Thickness(-5, -6, -5, -1),
                BorderColor = Color.FromHex("#737373"),
                Background = new SolidColorBrush(Color.FromHex("#E0E0E0")),
                Opacity = 0.7
            };
            Grid.SetColumnSpan(bottomFrame, 2);
            Grid.SetRow(bottomFrame, 1);
            selectGrid.Children.Add(bottomFrame);

            var selectStack = new StackLayout();
            Grid.SetRow(selectStack, 0);
            Grid.SetColumnSpan(selectStack, 2);

            selectStack.Children.Add(CreateSeperator(Metertool.Localization.Resources.SelectDate));

            var rangeStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var rangeView = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand };
            rangeView.SetBinding(Caliburn.Micro.Xamarin.Forms.View.ModelProperty, "RangeSelection");
            rangeStack.Children.Add(rangeView);
            selectStack.Children.Add(rangeStack);

            selectStack.Children.Add(CreateSeperator(Metertool.Localization.Resources.SelectRegisters));

            var selectAllStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var selectAllCheckBox = new CheckBox();
            selectAllCheckBox.SetBinding(CheckBox.IsCheckedProperty, "SelectAllRegisters");
            selectAllStack.Children.Add(selectAllCheckBox);
            selectAllStack.Children.Add(new Label { Text = Metertool.Localization.Resources.SelectAll });
            selectStack.Children.Add(selectAllStack);

            selectStack.Children.Add(CreateSeperator(null));

            var registersView = new CollectionView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                Margin = new Thickness(2, 0, 2, 0),
                ItemTemplate = new DataTemplate(LoadRegisterTemplate)
            };
            registersView.SetBinding(ItemsView.ItemsSourceProperty, "AvailableRegisters");
            selectStack.Children.Add(registersView);
            selectGrid.Children.Add(selectStack);

            var readButton = new Forms9Patch.StateButton();
            readButton.SetBinding(VisualElement.IsEnabledProperty, "CanRead");
            Grid.SetRowSpan(readButton, 2);
            Grid.SetColumnSpan(readButton, 2);
            readButton.SetValue(Forms9Patch.ContentView.ShadowInvertedProperty, true);
            readButton.SetValue(Forms9Patch.Button.HasShadowProperty, true);
            readButton.SetValue(Forms9Patch.Button.TintIconProperty, true);
            readButton.SetValue(Forms9Patch.ContentView.ElementShapeProperty, Forms9Patch.ElementShape.Circle);
            readButton.SetValue(Forms9Patch.ContentView.OutlineRadiusProperty, 10f);
            readButton.SetValue(Forms9Patch.ContentView.BorderRadiusProperty, 10f);
            readButton.HeightRequest = 46;
            readButton.WidthRequest = 46;
            readButton.Margin = new Thickness(0, 0, 0, 25);
            readButton.VerticalOptions = LayoutOptions.End;
            readButton.HorizontalOptions = LayoutOptions.Center;
            readButton.SetValue(Caliburn.Micro.Xamarin.Forms.Message.AttachProperty, "[Event Clicked] = [Action PrepareRead()]");

            var readImage = new Forms9Patch.Image();
            readImage.SetValue(Forms9Patch.Image.ElementShapeProperty, Forms9Patch.ElementShape.Circle);
            readImage.SetValue(Forms9Patch.Image.TintColorProperty, Color.White);
            readImage.SetValue(Forms9Patch.Image.BackgroundColorProperty, Color.FromHex("#009CA6"));
            var readImageSource = new ImageMultiResourceExtension { Source = "PeldaVex.Icons.UI.ic_config_read_mini.svg" };
            readImage.Source = (ImageSource)((IMarkupExtension)readImageSource).ProvideValue(null);

            var readState = new Forms9Patch.ButtonState();
            readState.SetValue(Forms9Patch.ButtonState.BackgroundImageProperty, readImage);
            readButton.SetValue(Forms9Patch.StateButton.DefaultStateProperty, readState);

            var readLabel = new Forms9Patch.Label
            {
                Margin = new Thickness(0, 0, 0, -30),
                Text = Metertool.Localization.Resources.Read,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center
            };
            readButton.SetValue(Forms9Patch.ContentView.ContentProperty, readLabel);
            selectGrid.Children.Add(readButton);

            selectPage.Content = selectGrid;
            Children.Add(selectPage);

            // Y axis 1 page
            var yAxis1Page = new ContentPage
            {
                Title = Metertool.Localization.Resources.YAxis1,
                IconImageSource = CreateTabIcon("\uDB82\uDCA3")
            };

            var yAxis1Stack = new StackLayout();
            yAxis1Stack.Children.Add(CreateSeperator(Metertool.Localization.Resources.SelectChartType));

            var chartType1Stack = new StackLayout { Orientation = StackOrientation.Horizontal };
            chartType1Stack.Children.Add(new Label { Text = Metertool.Localization.Resources.Line });
            BarOrLine = new Switch();
            BarOrLine.SetBinding(Switch.IsToggledProperty, "BarOrLineY1");
            BarOrLine.SetValue(Caliburn.Micro.Xamarin.Forms.Message.AttachProperty, "[Event Toggled] = [Action SetY1ChartType($this.IsToggled)]");
            chartType1Stack.Children.Add(BarOrLine);
            chartType1Stack.Children.Add(new Label { Text = Metertool.Localization.Resources.Bars });
            yAxis1Stack.Children.Add(chartType1Stack);

            yAxis1Stack.Children.Add(CreateSeperator(Metertool.Localization.Resources.SelectRegisters));

            var y1RegistersView = new CollectionView
            {
                EmptyViewTemplate = new DataTemplate(LoadY1EmptyViewTemplate),
                ItemTemplate = new DataTemplate(LoadY1RegisterTemplate)
            };
            y1RegistersView.SetBinding(ItemsView.ItemsSourceProperty, "SelectableY1Registers");
            yAxis1Stack.Children.Add(y1RegistersView);

            yAxis1Page.Content = yAxis1Stack;
            Children.Add(yAxis1Page);

            // Chart page
            var chartPage = new ContentPage
            {
                Title = Metertool.Localization.Resources.Chart,
                IconImageSource = CreateTabIcon("\uDB80\uDD2A")
            };

            Chart1 = new SfChartExt { VerticalOptions = LayoutOptions.FillAndExpand };
            Chart1.SetBinding(SfChartExt.SourceProperty, "SelectedRegisters");
            Chart1.SeriesTemplate = seriesSelector;
            Chart1.SecondaryAxis = yAxis1;

            var legend = new Syncfusion.SfChart.XForms.ChartLegend();
            legend.SetValue(Syncfusion.SfChart.XForms.ChartLegend.OverflowModeProperty, Syncfusion.SfChart.XForms.ChartLegendOverflowMode.Wrap);
            Chart1.SetValue(Syncfusion.SfChart.XForms.SfChart.LegendProperty, legend);

            var chartTitle = new Syncfusion.SfChart.XForms.ChartTitle();
            chartTitle.SetBinding(Syncfusion.SfChart.XForms.ChartTitle.TextProperty, "DisplayName");
            chartTitle.SetValue(Syncfusion.SfChart.XForms.ChartTitle.TextAlignmentProperty, TextAlignment.Start);
            Chart1.SetValue(Syncfusion.SfChart.XForms.SfChart.TitleProperty, chartTitle);

            var timeAxis = new Syncfusion.SfChart.XForms.DateTimeAxis();
            timeAxis.SetValue(Syncfusion.SfChart.XForms.DateTimeAxis.RangePaddingProperty, Syncfusion.SfChart.XForms.DateTimeRangePadding.Additional);
            Chart1.SetValue(Syncfusion.SfChart.XForms.SfChart.PrimaryAxisProperty, timeAxis);

            var trackball = new Syncfusion.SfChart.XForms.ChartTrackballBehavior();
            trackball.SetValue(Syncfusion.SfChart.XForms.ChartTrackballBehavior.ShowLabelProperty, true);
            trackball.SetValue(Syncfusion.SfChart.XForms.ChartTrackballBehavior.ShowLineProperty, true);
            trackball.SetValue(Syncfusion.SfChart.XForms.ChartTrackballBehavior.ActivationModeProperty, Syncfusion.SfChart.XForms.ChartTrackballActivationMode.TouchMove);
            Chart1.ChartBehaviors.Add(trackball);

            var zoomPan = new Syncfusion.SfChart.XForms.ChartZoomPanBehavior();
            zoomPan.SetValue(Syncfusion.SfChart.XForms.ChartZoomPanBehavior.EnableSelectionZoomingProperty, false);
            zoomPan.SetValue(Syncfusion.SfChart.XForms.ChartZoomPanBehavior.ZoomModeProperty, Syncfusion.SfChart.XForms.ZoomMode.XY);
            zoomPan.SetValue(Syncfusion.SfChart.XForms.ChartZoomPanBehavior.MaximumZoomLevelProperty, 200f);
            zoomPan.SetValue(Syncfusion.SfChart.XForms.ChartZoomPanBehavior.EnableZoomingProperty, true);
            zoomPan.SetValue(Syncfusion.SfChart.XForms.ChartZoomPanBehavior.EnableDirectionalZoomingProperty, true);
            Chart1.ChartBehaviors.Add(zoomPan);

            chartPage.Content = Chart1;
            Children.Add(chartPage);

            // Y axis 2 page
            var yAxis2Page = new ContentPage
            {
                Title = Metertool.Localization.Resources.YAxis2,
                IconImageSource = CreateTabIcon("\uDB82\uDCA5")
            };

            var yAxis2Stack = new StackLayout();
            yAxis2Stack.Children.Add(CreateSeperator(Metertool.Localization.Resources.SelectChartType));

            var chartType2Stack = new StackLayout { Orientation = StackOrientation.Horizontal };
            chartType2Stack.Children.Add(new Label { Text = Metertool.Localization.Resources.Line });
            BarOrLine2 = new Switch();
            BarOrLine2.SetBinding(Switch.IsToggledProperty, "BarOrLineY2");
            BarOrLine2.SetValue(Caliburn.Micro.Xamarin.Forms.Message.AttachProperty, "[Event Toggled] = [Action SetY2ChartType($this.IsToggled)]");
            chartType2Stack.Children.Add(BarOrLine2);
            chartType2Stack.Children.Add(new Label { Text = Metertool.Localization.Resources.Bars });
            yAxis2Stack.Children.Add(chartType2Stack);

            yAxis2Stack.Children.Add(CreateSeperator(Metertool.Localization.Resources.SelectRegisters));

            var y2RegistersView = new CollectionView
            {
                EmptyViewTemplate = new DataTemplate(LoadY2EmptyViewTemplate),
                ItemTemplate = new DataTemplate(LoadY2RegisterTemplate)
            };
            y2RegistersView.SetBinding(ItemsView.ItemsSourceProperty, "SelectableY2Registers");
            yAxis2Stack.Children.Add(y2RegistersView);

            yAxis2Page.Content = yAxis2Stack;
            Children.Add(yAxis2Page);

            // Table page
            var tablePage = new ContentPage
            {
                Title = Metertool.Localization.Resources.Table,
                IconImageSource = CreateTabIcon("\uDB81\uDCEB")
            };
            tablePage.Appearing += ContentPage_Appearing;

            Grid1 = new SfDataGridExt { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid1.SetValue(Syncfusion.SfDataGrid.XForms.SfDataGrid.AllowEditingProperty, false);
            Grid1.SetValue(Syncfusion.SfDataGrid.XForms.SfDataGrid.ColumnSizerProperty, Syncfusion.SfDataGrid.XForms.ColumnSizer.None);
            Grid1.SetValue(Syncfusion.SfDataGrid.XForms.SfDataGrid.DefaultColumnWidthProperty, 20d);
            Grid1.SetValue(Syncfusion.SfDataGrid.XForms.SfDataGrid.LiveDataUpdateModeProperty, Syncfusion.Data.LiveDataUpdateMode.AllowDataShaping);
            Grid1.SetBinding(Syncfusion.SfDataGrid.XForms.SfDataGrid.ItemsSourceProperty, "DynamicRegisters");
            Grid1.SetValue(Syncfusion.SfDataGrid.XForms.SfDataGrid.AutoGenerateColumnsProperty, false);
            Grid1.SetBinding(SfDataGridExt.ColumnSourceProperty, "RegisterInfo");
            Grid1.SetValue(SfDataGridExt.HeaderTemplateProperty, new DataTemplate(LoadGridHeaderTemplate));

            tablePage.Content = Grid1;
            Children.Add(tablePage);
        }

        private FontImageSource CreateTabIcon(string glyph)
        {
            // The color is read once from the resources (also those merged into merged ones), so it
            // does not follow later theme changes, and a missing key throws.
            var icon = new FontImageSource
            {
                Glyph = glyph,
                Color = (Color)FindResource("RegularForeground")
            };
            // Unlike the color, the font family stays a dynamic resource and follows later
            // changes.
            icon.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
            return icon;
        }

        private static Seperator CreateSeperator(string text)
        {
            var seperator = new Seperator();
            // With null text the separator is only a line, as between the select-all row and the
            // register list.
            if (text != null)
            {
                seperator.SetValue(Seperator.SeperatorTextProperty, text);
            }
            seperator.SetDynamicResource(Seperator.SeperatorColorProperty, "Borders");
            return seperator;
        }
    }
}
