/*
 * Reprojection that returns T, either through the delegate alone or relative to a current and a
 * true center point.
 */
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Interfaces;

public interface IReprojectable<T>
{
    T Reproject(ReprojectionDelegate reprojectionMethod);

    T Reproject(Point3D currentCenter, Point3D trueCenter, ReprojectionDelegate reprojectionDelegate);
}
