/*
 * Builds the interval logger's tabbed page in code: a title view with name, spinner and progress
 * bar bound to the binding context, chart axes and series templates stored as page resources, and
 * five tabs whose controls bind to view-model properties and Caliburn actions. The series selector
 * combines the templates and feeds the chart tab. Elements are registered by name at the end and
 * assigned to fields.
 */
using System;
using Caliburn.Micro.Xamarin.Forms;
using PeldaVex.LogView.Mobile.Controls;
using PeldaVex.LogView.Mobile.Helpers;
using PeldaVex.Mobile.Common.Controls;
using PeldaVex.Mobile.Common.Converters;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Strings = Metertool.Localization.Resources;

namespace PeldaVex.LogView.Mobile.IntervalLogger
{
    public partial class Tabbed : TabbedPage
    {
        private void InitializeComponent()
        {
            BarTextColor = Color.Black;
            SetDynamicResource(SelectedTabColorProperty, "Accent");
            SetDynamicResource(BarBackgroundColorProperty, "NavBarBackground");

            // Title view with the logger name, busy spinner and progress bar
            var titleGrid = new Grid();
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var titleStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            var displayNameLabel = new Label();
            displayNameLabel.SetBinding(Label.TextProperty, "DisplayName");
            titleStack.Children.Add(displayNameLabel);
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

            var progressStack = new StackLayout();
            Grid.SetColumn(progressStack, 0);
            Grid.SetColumnSpan(progressStack, 2);
            Grid.SetRow(progressStack, 1);
            progressStack.SetBinding(VisualElement.IsVisibleProperty, "IsReading");
            progressStack.Orientation = StackOrientation.Horizontal;
            progressStack.HorizontalOptions = LayoutOptions.FillAndExpand;

            var progressBar = new ProgressBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 16, 0)
            };
            var progressConverter = new ProgressConverter();
            progressConverter.SetBinding(ProgressConverter.ProgresMaxProperty, new Binding("BindingContext.ProgressMax", source: this));
            progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("Progress", converter: progressConverter));
            progressStack.Children.Add(progressBar);
            titleGrid.Children.Add(progressStack);

            NavigationPage.SetTitleView(this, titleGrid);

            // Page resources
            Resources.Add("NegateBooleanConverter", new NegateBooleanConverter());

            var yAxis1 = new NumericalAxis
            {
                RangePadding = NumericalPadding.Additional,
                LabelStyle = new ChartAxisLabelStyle { LabelsPosition = AxisElementPosition.Inside }
            };
            Resources.Add("YAxis1", yAxis1);

            var yAxis2 = new NumericalAxis
            {
                RangePadding = NumericalPadding.Additional,
                OpposedPosition = true,
                LabelStyle = new ChartAxisLabelStyle { LabelsPosition = AxisElementPosition.Inside }
            };
            Resources.Add("YAxis2", yAxis2);

            var fastSeriesTemplate = CreateLineSeriesTemplate();
            Resources.Add("FastSeriesTemplate", fastSeriesTemplate);

            var barTemplate = CreateColumnSeriesTemplate();
            Resources.Add("BarTemplate", barTemplate);

            var pointTemplate = CreateHiddenStrokeLineSeriesTemplate();
            Resources.Add("PointTemplate", pointTemplate);

            var fastSeriesTemplate2 = new DataTemplate();
            ((IDataTemplate)fastSeriesTemplate2).LoadTemplate = new MarkedLineSeriesTemplate { parentValues = new object[] { fastSeriesTemplate2, this }, root = this }.LoadDataTemplate;
            Resources.Add("FastSeriesTemplate2", fastSeriesTemplate2);

            var barTemplate2 = new DataTemplate();
            ((IDataTemplate)barTemplate2).LoadTemplate = new ColumnSeriesTemplate { parentValues = new object[] { barTemplate2, this }, root = this }.LoadDataTemplate;
            Resources.Add("BarTemplate2", barTemplate2);

            var pointTemplate2 = new DataTemplate();
            ((IDataTemplate)pointTemplate2).LoadTemplate = new ThinLineSeriesTemplate { parentValues = new object[] { pointTemplate2, this }, root = this }.LoadDataTemplate;
            Resources.Add("PointTemplate2", pointTemplate2);

            var seriesSelector = new SeriesSelector
            {
                BarSeries = barTemplate,
                FastLinesSeries = fastSeriesTemplate,
                BarSeries2 = barTemplate2,
                FastLinesSeries2 = fastSeriesTemplate2
            };
            Resources.Add("SeriesSelector", seriesSelector);

            // Select tab
            var selectPage = new ContentPage { Title = Strings.Select };
            selectPage.IconImageSource = CreateTabIcon("\uDB83\uDC51");

            var selectLayout = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            selectLayout.Children.Add(CreateSeperator(Strings.SelectDate));

            var readingsGrid = new Grid { HorizontalOptions = LayoutOptions.CenterAndExpand };
            readingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            readingsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            readingsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var intervalEntry = new Entry { HorizontalOptions = LayoutOptions.Fill };
            intervalEntry.SetBinding(Entry.TextProperty, "Interval");
            intervalEntry.Margin = new Thickness(16, 2, 2, 2);
            intervalEntry.Visual = VisualMarker.Material;
            intervalEntry.Placeholder = Strings.MinutesBetweenReadings;
            intervalEntry.Keyboard = Keyboard.Numeric;
            readingsGrid.Children.Add(intervalEntry);

            var numberOfReadingsEntry = new Entry { HorizontalOptions = LayoutOptions.Fill };
            Grid.SetColumn(numberOfReadingsEntry, 1);
            numberOfReadingsEntry.SetBinding(Entry.TextProperty, "NumberOfReadings");
            numberOfReadingsEntry.Margin = new Thickness(2, 2, 16, 2);
            numberOfReadingsEntry.Visual = VisualMarker.Material;
            numberOfReadingsEntry.Placeholder = Strings.NumberOfReadings;
            numberOfReadingsEntry.Keyboard = Keyboard.Numeric;
            readingsGrid.Children.Add(numberOfReadingsEntry);
            selectLayout.Children.Add(readingsGrid);

            selectLayout.Children.Add(CreateSeperator(Strings.SelectRegisters));

            var registersView = new CollectionView();
            registersView.SetBinding(ItemsView.ItemsSourceProperty, "AvailableRegisters");
            registersView.VerticalScrollBarVisibility = ScrollBarVisibility.Always;
            registersView.Margin = new Thickness(2, 0, 2, 0);
            var registerTemplate = new DataTemplate();
            ((IDataTemplate)registerTemplate).LoadTemplate = new RegisterSelectionTemplate { parentValues = new object[] { registerTemplate, registersView, selectLayout, selectPage, this }, root = this }.LoadDataTemplate;
            registersView.ItemTemplate = registerTemplate;
            selectLayout.Children.Add(registersView);

            selectLayout.Children.Add(CreateSeperator(null));

            var selectButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            var selectAllButton = new Button { Text = Strings.SelectAll, HorizontalOptions = LayoutOptions.Fill };
            selectAllButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action SelectAll()]");
            selectButtons.Children.Add(selectAllButton);
            var selectNoneButton = new Button { Text = Strings.SelectNone, HorizontalOptions = LayoutOptions.Fill };
            selectNoneButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action SelectNone()]");
            selectButtons.Children.Add(selectNoneButton);
            selectLayout.Children.Add(selectButtons);

            var startButton = new Button { Text = Strings.Start };
            startButton.SetValue(Message.AttachProperty, "[Event Clicked] = [Action ToggleReading()]");
            var readingTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("IsReading"), Value = "true" };
            readingTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.Stop });
            startButton.Triggers.Add(readingTrigger);
            var idleTrigger = new DataTrigger(typeof(Button)) { Binding = new Binding("IsReading"), Value = "false" };
            idleTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = Strings.Start });
            startButton.Triggers.Add(idleTrigger);
            selectLayout.Children.Add(startButton);

            selectPage.Content = selectLayout;
            Children.Add(selectPage);

            // Y axis 1 tab
            var yAxis1Page = new ContentPage { Title = Strings.YAxis1 };
            yAxis1Page.IconImageSource = CreateTabIcon("\uDB82\uDCA3");

            var yAxis1Layout = new StackLayout();
            yAxis1Layout.Children.Add(CreateSeperator(Strings.SelectChartType));

            var chartType1Stack = new StackLayout { Orientation = StackOrientation.Horizontal };
            chartType1Stack.Children.Add(new Label { Text = Strings.Line });
            var barOrLineSwitch = new Switch();
            barOrLineSwitch.SetBinding(Switch.IsToggledProperty, "BarOrLineY1");
            barOrLineSwitch.SetValue(Message.AttachProperty, "[Event Toggled] = [Action SetY1ChartType($this.IsToggled)]");
            chartType1Stack.Children.Add(barOrLineSwitch);
            chartType1Stack.Children.Add(new Label { Text = Strings.Bars });
            yAxis1Layout.Children.Add(chartType1Stack);

            yAxis1Layout.Children.Add(CreateSeperator(Strings.SelectRegisters));

            var y1RegistersView = new CollectionView();
            y1RegistersView.SetBinding(ItemsView.ItemsSourceProperty, "SelectableY1Registers");
            var y1EmptyTemplate = new DataTemplate();
            ((IDataTemplate)y1EmptyTemplate).LoadTemplate = new NoReadoutTemplate { parentValues = new object[] { y1EmptyTemplate, y1RegistersView, yAxis1Layout, yAxis1Page, this }, root = this }.LoadDataTemplate;
            y1RegistersView.EmptyViewTemplate = y1EmptyTemplate;
            var y1ItemTemplate = new DataTemplate();
            ((IDataTemplate)y1ItemTemplate).LoadTemplate = new GraphRegisterToggleTemplate { parentValues = new object[] { y1ItemTemplate, y1RegistersView, yAxis1Layout, yAxis1Page, this }, root = this }.LoadDataTemplate;
            y1RegistersView.ItemTemplate = y1ItemTemplate;
            yAxis1Layout.Children.Add(y1RegistersView);

            yAxis1Page.Content = yAxis1Layout;
            Children.Add(yAxis1Page);

            // Chart tab
            var chartPage = new ContentPage { Title = Strings.Chart };
            chartPage.IconImageSource = CreateTabIcon("\uDB80\uDD2A");

            var chart = new SfChartExt { VerticalOptions = LayoutOptions.FillAndExpand };
            chart.SetBinding(SfChartExt.SourceProperty, "SelectedRegisters");
            chart.SeriesTemplate = seriesSelector;
            chart.SecondaryAxis = yAxis1;
            chart.Legend = new ChartLegend { OverflowMode = ChartLegendOverflowMode.Scroll };
            var chartTitle = new ChartTitle();
            chartTitle.SetBinding(ChartTitle.TextProperty, "DisplayName");
            chartTitle.TextAlignment = Xamarin.Forms.TextAlignment.Start;
            chart.Title = chartTitle;
            chart.PrimaryAxis = new DateTimeAxis { RangePadding = DateTimeRangePadding.Additional };
            chart.ChartBehaviors.Add(new ChartTrackballBehavior
            {
                ShowLabel = true,
                ShowLine = true,
                ActivationMode = ChartTrackballActivationMode.TouchMove
            });
            chart.ChartBehaviors.Add(new ChartZoomPanBehavior
            {
                EnableSelectionZooming = false,
                ZoomMode = ZoomMode.XY,
                MaximumZoomLevel = 200,
                EnableZooming = true,
                EnableDirectionalZooming = true
            });

            chartPage.Content = chart;
            Children.Add(chartPage);

            // Y axis 2 tab
            var yAxis2Page = new ContentPage { Title = Strings.YAxis2 };
            yAxis2Page.IconImageSource = CreateTabIcon("\uDB82\uDCA5");

            var yAxis2Layout = new StackLayout();
            yAxis2Layout.Children.Add(CreateSeperator(Strings.SelectChartType));

            var chartType2Stack = new StackLayout { Orientation = StackOrientation.Horizontal };
            chartType2Stack.Children.Add(new Label { Text = Strings.Line });
            var barOrLine2Switch = new Switch();
            barOrLine2Switch.SetBinding(Switch.IsToggledProperty, "BarOrLineY2");
            barOrLine2Switch.SetValue(Message.AttachProperty, "[Event Toggled] = [Action SetY2ChartType($this.IsToggled)]");
            chartType2Stack.Children.Add(barOrLine2Switch);
            chartType2Stack.Children.Add(new Label { Text = Strings.Bars });
            yAxis2Layout.Children.Add(chartType2Stack);

            yAxis2Layout.Children.Add(CreateSeperator(Strings.SelectRegisters));

            var y2RegistersView = new CollectionView();
            y2RegistersView.SetBinding(ItemsView.ItemsSourceProperty, "SelectableY2Registers");
            var y2EmptyTemplate = new DataTemplate();
            ((IDataTemplate)y2EmptyTemplate).LoadTemplate = new NoReadoutTemplate { parentValues = new object[] { y2EmptyTemplate, y2RegistersView, yAxis2Layout, yAxis2Page, this }, root = this }.LoadDataTemplate;
            y2RegistersView.EmptyViewTemplate = y2EmptyTemplate;
            var y2ItemTemplate = new DataTemplate();
            ((IDataTemplate)y2ItemTemplate).LoadTemplate = new Y2ItemTemplateLoader { parentValues = new object[] { y2ItemTemplate, y2RegistersView, yAxis2Layout, yAxis2Page, this }, root = this }.LoadDataTemplate;
            y2RegistersView.ItemTemplate = y2ItemTemplate;
            yAxis2Layout.Children.Add(y2RegistersView);

            yAxis2Page.Content = yAxis2Layout;
            Children.Add(yAxis2Page);

            // Table tab
            var tablePage = new ContentPage { Title = Strings.Table };
            tablePage.IconImageSource = CreateTabIcon("\uDB81\uDCEB");

            var grid = new SfDataGridExt
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                AllowEditing = false,
                ColumnSizer = Syncfusion.SfDataGrid.XForms.ColumnSizer.None,
                DefaultColumnWidth = 20,
                LiveDataUpdateMode = Syncfusion.Data.LiveDataUpdateMode.AllowDataShaping
            };
            grid.SetBinding(Syncfusion.SfDataGrid.XForms.SfDataGrid.ItemsSourceProperty, "DynamicRegisters");
            grid.AutoGenerateColumns = false;
            grid.SetBinding(SfDataGridExt.ColumnSourceProperty, "RegisterInfo");
            var headerTemplate = new DataTemplate();
            ((IDataTemplate)headerTemplate).LoadTemplate = new GridHeaderTemplateLoader { parentValues = new object[] { headerTemplate, grid, tablePage, this }, root = this }.LoadDataTemplate;
            grid.SetValue(SfDataGridExt.HeaderTemplateProperty, headerTemplate);

            tablePage.Content = grid;
            Children.Add(tablePage);

            // Named elements
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "IntervalLog", this);
            RegisterElementName(nameScope, "BarOrLine", barOrLineSwitch);
            RegisterElementName(nameScope, "Chart1", chart);
            RegisterElementName(nameScope, "BarOrLine2", barOrLine2Switch);
            RegisterElementName(nameScope, "Grid1", grid);

            IntervalLog = this;
            BarOrLine = barOrLineSwitch;
            Chart1 = chart;
            BarOrLine2 = barOrLine2Switch;
            Grid1 = grid;
        }

        private static void RegisterElementName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // A StyleId that is already set is kept; only unset ones take the registered name.
            if (element.StyleId == null)
                element.StyleId = name;
        }

        private FontImageSource CreateTabIcon(string glyph)
        {
            var icon = new FontImageSource();
            icon.SetDynamicResource(FontImageSource.FontFamilyProperty, "MaterialFontFamily");
            icon.Glyph = glyph;
            // The key must resolve to a Color, or the cast throws.
            icon.Color = (Color)FindStaticResource("RegularForeground");
            return icon;
        }

        private static Seperator CreateSeperator(string text)
        {
            var seperator = new Seperator();
            // Null text gives a plain line with no caption, as used above the select buttons.
            if (text != null)
                seperator.SetValue(Seperator.SeperatorTextProperty, text);
            seperator.SetDynamicResource(Seperator.SeperatorColorProperty, "Borders");
            return seperator;
        }

        private object FindStaticResource(string key)
        {
            // Page resources take precedence; otherwise the application's resources are used,
            // also those merged into its merged dictionaries, which its indexer does not search
            // (the indexer throws when the key is absent).
            if (Resources.TryGetValue(key, out var value) || Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
