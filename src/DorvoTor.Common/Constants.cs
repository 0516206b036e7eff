/*
 * Holds shared settings used across the program: numeric tolerances at three precision levels, an
 * icon size, a default print layer name, drawing color and offset distances, corridor and curve
 * thresholds, a feet-to-metre factor and two benchmark group names. Every member is static, so
 * values are read directly without creating an instance.
 */
using System.Drawing;

namespace DorvoTor.Common;

public static class Constants
{
    public const double PRECISE_TOLERANCE = 0.001;
    public const double TOLERANCE_MID = 0.01;
    public const double TOLERANCE_LOW_PRECISSION = 0.1;
    public static readonly Size ICON_SIZE = new Size(24, 24);
    public static readonly string PRINT_LAYER = "DorvoTor_Default";
    public static readonly double ERROR_OPT_VALUE = -1;
    public const double CURVE_POLYGONIZATION_MIN_SEGMENT_LENGTH = 0.30;
    public static readonly double MINIMUM_CORRIDOR_LENGTH_IN_OPT_ZONE = 100;
    public static double STATIC_CORRIDORS_DISTANCE_MULTIPLIER = 10000;
    public static readonly double CORRIDOR_OPT_SIDE_DETECTION_RANGE = 200;
    public static readonly Color COLOR = System.Drawing.Color.Purple;
    public static readonly double INITIAL_BAKE_OFFSET = 20000;
    public static readonly double BAKES_OFFSET = 2000;
    public static readonly double BAKE_GROUP_OFFSET = 20000;
    public static readonly double DETAIL_VISIBILITY_OFFSET = 0;
    public static readonly double PICANTE_AREA_REDUCTION_THRESHOLD = 1.2;
    public static readonly float METER_PER_FEET = 0.3048f;
    public const string MAIN_BENCHMARK_GROUP = "Main Group";
    public const string SECTOR_BENCHMARK_GROUP = "Sector";
}
