/*
 * Function type that maps one x, y coordinate pair to another pair.
 */
namespace DorvoTor.Geometry.Converters;

public delegate (double x, double y) ReprojectionDelegate(double x, double y);
