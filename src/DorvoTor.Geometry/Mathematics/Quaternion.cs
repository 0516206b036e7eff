using DorvoTor.Geometry.Primitives;

namespace DorvoTor.Geometry.Mathematics;

public static class Quaternion
{
    /// <summary>
    /// Converts a rotation and Vector3D into a 4d vector.
    /// </summary>
    /// <param name="rotationAxis">the vector to convert</param>
    /// <param name="rotationAngle">the rotation in radians</param>
    /// <returns>4-component vector</returns>
    public static Vector4D Create(Vector3D rotationAxis, double rotationAngle)
    {
        // Calculate components of the quaternion
        double qx = rotationAxis.X * Math.Sin(rotationAngle / 2);
        double qy = rotationAxis.Y * Math.Sin(rotationAngle / 2);
        double qz = rotationAxis.Z * Math.Sin(rotationAngle / 2);
        double qw = Math.Cos(rotationAngle / 2);

        // The axis is not normalized here, so a non-unit axis gives a non-unit quaternion. Axis
        // (0, 0, 1) with angle π gives about (0, 0, 1, 0).
        return new Vector4D(qx, qy, qz, qw);
    }
}
