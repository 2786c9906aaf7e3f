/*
 * Lists the series styles (fast line, bar, point) on each of the Y1 and Y2 axes.
 */
using PeldaVex.Common;
using PeldaVex.LogView.Common;

namespace PeldaVex.LogView
{
    public enum SeriesType
    {
        FastLineY1,
        BarSeriesY1,
        PointSeriesY1,
        FastLineY2,
        BarSeriesY2,
        PointSeriesY2,
    }
}
