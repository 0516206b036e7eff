/*
 * Adapts CoordinatesConverter.GetTransformsToTrueCenterAndBack to Rhino types. Rhino points are
 * converted in, the reprojection delegate is passed through unchanged, and the two resulting
 * matrices are converted back to Rhino transforms.
 */
using Rhino.Geometry;
using DorvoTor.Geometry.Mathematics;
using DorvoTor.RhinoX.Extensions;
using DorvoTor.Geometry.Converters;
using DorvoTor.RhinoX.Converters;

namespace DorvoTor.RhinoX.Extensions
{
    public static class ReprojectionHelpers
    {
        public static (Transform transformCoordinates, Transform reverseTransformCoordinates) GetTransformsToTrueCenterAndBack_Rhino(
            Point3d currentCenter, Point3d trueCenter, ReprojectionDelegate reprojectionDelegate)
        {
            var result = CoordinatesConverter.GetTransformsToTrueCenterAndBack(
                GeometryConverters_RhinoDorvoTor.ToPoint3D(currentCenter),
                GeometryConverters_RhinoDorvoTor.ToPoint3D(trueCenter), reprojectionDelegate
                );

            //convert result to Rhino
            var toCenter = result.Item1.ToTransform();
            // Item1 maps to the true center and Item2 reverses it. Each matrix is copied element
            // by element into a Transform.
            var back = result.Item2.ToTransform();

            return (toCenter, back);
        }

    }
}
