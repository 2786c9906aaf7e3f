/*
 * Keeps the SfChart controls inside this view in step: when one chart is zoomed or scrolled, the
 * handlers copy its new zoom position, and on zoom its factor too, onto the primary axis of each
 * chart found below the view. Charts are found by a recursive walk that reads a "Content" property
 * by reflection, or else a "Children" collection. GetParent climbs the other way, to the nearest
 * ancestor of a given type.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reflection;
using Syncfusion.SfChart.XForms;


namespace PeldaVex.LogView.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggerView : ContentView
    {
        public LoggerView()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// The sending chart is among the charts found, so it is set to the values it already
        /// reports.
        /// </summary>
        void ZoomAll(object sender, ChartZoomDeltaEventArgs e)
        {
            foreach (var chartx in this.GetChildren<SfChart>())
            {
                chartx.PrimaryAxis.ZoomPosition = e.CurrentZoomPosition;
                chartx.PrimaryAxis.ZoomFactor = e.CurrentZoomFactor;
            }
        }

        /// <summary>
        /// Only the position is copied, so each chart keeps its own zoom factor while scrolling.
        /// </summary>
        public void ScrollAll(object sender, ChartScrollEventArgs e)
        {
            foreach (var chartx in this.GetChildren<SfChart>())
            {
                chartx.PrimaryAxis.ZoomPosition = e.ZoomPosition;
            }
        }
    }

    public static class VisualTreeHelper
    {
        /// <summary>
        /// Returns the element itself when it is already a T; otherwise it recurses through Parent
        /// and gives null once the root is passed without a match.
        /// </summary>
        public static T GetParent<T>(this Element element) where T : Element
        {
            if (element is T)
                return element as T;
            else if (element.Parent != null)
                return element.Parent.GetParent<T>();
            else
                return null;
        }

        public static IEnumerable<T> GetChildren<T>(this Element element) where T : Element
        {
            var props = element.GetType().GetRuntimeProperties();

            //Test Content
            var contentNamed = props.FirstOrDefault(w => w.Name == "Content");

            // An element with a "Content" property is never checked for "Children", even when that
            // Content is null.
            if (contentNamed != null)
            {
                Element content = contentNamed.GetValue(element) as Element;

                if (content != null)
                {
                    if (content is T)
                        yield return content as T;

                    // Matches come out depth-first, each parent before its descendants.
                    foreach (var child in content.GetChildren<T>())
                        yield return child;
                }
            }
            //Test Children
            else
            {
                var childrenNamed = props.FirstOrDefault(w => w.Name == "Children");

                if (childrenNamed != null)
                {
                    var listvalues = childrenNamed.GetValue(element) as System.Collections.IEnumerable;
                    foreach (var item in listvalues)
                    {
                        // Items that are not Elements are skipped, along with everything beneath
                        // them.
                        Element content = item as Element;

                        if (content != null)
                        {
                            if (content is T)
                                yield return content as T;

                            foreach (var child in content.GetChildren<T>())
                                yield return child;
                        }
                    }
                }
            }
        }
    }
}
