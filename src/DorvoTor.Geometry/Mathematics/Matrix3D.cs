using Newtonsoft.Json;
using DorvoTor.Geometry.Converters;
using DorvoTor.Geometry.Converters.JsonNewtonsoft;
using DorvoTor.Geometry.Primitives;
using System;

namespace DorvoTor.Geometry.Mathematics;

/// <summary>
/// A 4x4 homogeneous transform stored row by row. Points are column vectors, so translation lives
/// in column 3 (M[0,3], M[1,3], M[2,3]).
/// </summary>
[JsonConverter(typeof(Matrix3dJsonConverter))]
public struct Matrix3D
{
    /// <summary>
    /// Arrays are reference types, so copies of this struct share one array. Writing through the
    /// indexer of a copy changes the original too.
    /// </summary>
    public double[,] M { get; set; }

    /// <summary>
    /// Keeps the given array as is, without copying it or checking that it is 4x4.
    /// </summary>
    public Matrix3D(double[,] matrix)
    {
        M = matrix;
    }

    /// <summary>
    /// Reads the array row-major: items 0 to 3 are the first row, the same order ToArray writes.
    /// </summary>
    public Matrix3D(double[] array)
    {
        if (array.Length != 16)
        {
            throw new ArgumentException("Array must be 16 items long.");
        }

        M = new double[,]
        {
            { array[0], array[1], array[2], array[3] },
            { array[4], array[5], array[6], array[7] },
            { array[8], array[9], array[10], array[11] },
            { array[12], array[13], array[14], array[15] }
        };
    }

    /// <summary>
    /// default(Matrix3D) skips this constructor and leaves M null.
    /// </summary>
    public Matrix3D()
    {
        M = new double[4, 4];
    }

    /// <summary>
    /// A property rather than a shared field, so each access builds a new array. The factories
    /// below can write into it without changing later results.
    /// </summary>
    public static Matrix3D Identity => new(new double[4, 4] 
    { { 1, 0, 0, 0 }, 
      { 0, 1, 0, 0 }, 
      { 0, 0, 1, 0 }, 
      { 0, 0, 0, 1 } });

    /// <summary>
    /// Every entry is NaN, so any product with this matrix is NaN too.
    /// </summary>
    public static Matrix3D Invalid => new(new double[4, 4] {
        { double.NaN, double.NaN, double.NaN, double.NaN },
        { double.NaN, double.NaN, double.NaN, double.NaN },
        { double.NaN, double.NaN, double.NaN, double.NaN },
        { double.NaN, double.NaN, double.NaN, double.NaN } });

    /// <summary>
    /// Creates a 2D translation matrix with a given X and Y vector.
    /// </summary>
    /// <param name="translation">the delta vector between 2D (X,Y) points</param>
    /// <returns>Matrix3D translation matrix</returns>
    public static Matrix3D CreateTranslation(Vector2D translation)
    {
        // Only X and Y are set, so Z is left unchanged.
        Matrix3D matrix = Matrix3D.Identity;
        matrix[0, 3] = translation.X;
        matrix[1, 3] = translation.Y;
        return matrix;
    }

    /// <summary>
    /// Creates a 3D translation matrix with a given X, Y and Z vector.
    /// </summary>
    /// <param name="translation">the delta vector between 3D points</param>
    /// <returns>Matrix3D translation matrix</returns>
    public static Matrix3D CreateTranslation(Primitives.Vector3D translation)
    {
        var matrix = Matrix3D.Identity;
        matrix[0, 3] = translation.X;
        matrix[1, 3] = translation.Y;
        matrix[2, 3] = translation.Z;
        return matrix;
    }

    /// <summary>
    /// Creates a scaling matrix with the given x-axis, y-axis and z-axis scale factors.
    /// </summary>
    /// <param name="xScale">The x-axis scaling factor</param>
    /// <param name="yScale">The y-axis scaling factor</param>
    /// <param name="zScale">The z-axis scaling factor</param>
    /// <returns>Matrix3D containing specific scaling factors</returns>
    public static Matrix3D CreateScale(double xScale, double yScale, double zScale)
    {
        var matrix = Matrix3D.Identity;
        matrix[0, 0] = xScale;
        matrix[1, 1] = yScale;
        matrix[2, 2] = zScale;
        return matrix;
    }

    /// <summary>
    /// Creates a scaling matrix with the same scale factor for all directions
    /// </summary>
    /// <param name="factor">the uniform scaling factor</param>
    /// <returns>Matrix3D containing the uniform scaling factor</returns>
    public static Matrix3D CreateScale(double factor)
    {
        var matrix = Matrix3D.Identity;
        matrix[0, 0] = factor;
        matrix[1, 1] = factor;
        matrix[2, 2] = factor;
        return matrix;
    }

    /// <summary>
    /// Creates a matrix that performs scaling with the given factor on a Point2D
    /// </summary>
    /// <param name="center">common center for the point to stay in place</param>
    /// <param name="factor">the scaling factor</param>
    public static Matrix3D CreateScale(Point2D center, double factor)
    {
        // Moves the center to the origin, scales, then moves it back; the rightmost matrix acts
        // first. Example: center (2,0) and factor 3 map (3,0) to (1,0), then (3,0), then (5,0).
        var centerTranform = CreateTranslation(Point2D.Origin - center);
        var scale = CreateScale(factor);

        return CreateTranslation(center - Point2D.Origin) * scale * centerTranform;
    }

    /// <summary>
    /// Calculates a 3D rotation around the x-axis.
    /// </summary>
    /// <param name="radians">Angle to rotate in radians</param>
    /// <returns>Matrix3D containing the rotation around the x-axis</returns>
    public static Matrix3D CreateRotationX(double radians)
    {
        var result = Matrix3D.Identity;
        var cos = Math.Cos(radians);
        var sin = Math.Sin(radians);

        // Positive angles turn Y toward Z; 90 degrees maps (0,1,0) to (0,0,1).
        result[1, 1] = cos;
        result[1, 2] = -sin;
        result[2, 1] = sin;
        result[2, 2] = cos;
        return result;
    }

    /// <summary>
    /// Creates a matrix where x-axis is the point of rotation
    /// </summary>
    /// <param name="radians">angle to rotate around the point</param>
    /// <param name="centerPoint">the center point around which it will be rotated</param>
    /// <returns>Matrix3D that reflects the rotation around a custom point</returns>
    public static Matrix3D CreateRotationX(double radians, Point3D centerPoint)
    {
        Matrix3D result = Matrix3D.Identity;
        double cosR = Math.Cos(radians);
        double sinR = Math.Sin(radians);
        // Equals center minus R·center, the translation of T(center)·R·T(-center), so the center
        // stays fixed.
        double ax = centerPoint.Y * (1 - cosR) + centerPoint.Z * sinR;
        double ay = centerPoint.Z * (1 - cosR) - centerPoint.Y * sinR;

        result[1, 1] = cosR;
        result[1, 2] = -sinR;
        result[2, 1] = sinR;
        result[2, 2] = cosR;
        result[1, 3] = ax;
        result[2, 3] = ay;
        return result;
    }

    /// <summary>
    /// Calculates a 3D rotation around the y-axis.
    /// </summary>
    /// <param name="radians">Angle to rotate in radians</param>
    /// <returns>Matrix3D containing the rotation</returns>
    public static Matrix3D CreateRotationY(double radians)
    {
        Matrix3D result = Matrix3D.Identity;
        double cosR = Math.Cos(radians);
        double sinR = Math.Sin(radians);

        // The sine signs are swapped against the X and Z rotations, so a positive angle turns Z
        // toward X; 90 degrees maps (0,0,1) to (1,0,0).
        result[0, 0] = cosR;
        result[0, 2] = sinR;
        result[2, 0] = -sinR;
        result[2, 2] = cosR;
        return result;
    }

    /// <summary>
    /// Creates a matrix where y-axis is the point of rotation
    /// </summary>
    /// <param name="radians">angle to rotate around the point</param>
    /// <param name="centerPoint">the center point around which it will be rotated</param>
    /// <returns>Matrix3D that reflects the rotation around a custom point</returns>
    public static Matrix3D CreateRotationY(double radians, Point3D centerPoint)
    {
        Matrix3D result = Matrix3D.Identity;
        double cosR = Math.Cos(radians);
        double sinR = Math.Sin(radians);
        // Equals center minus R·center, so the center stays fixed.
        double ax = centerPoint.X * (1 - cosR) - centerPoint.Z * sinR;
        double ay = centerPoint.Z * (1 - cosR) + centerPoint.X * sinR;

        result[0, 0] = cosR;
        result[0, 2] = sinR;
        result[2, 0] = -sinR;
        result[2, 2] = cosR;
        result[0, 3] = ax;
        result[2, 3] = ay;
        return result;
    }

    /// <summary>
    /// Calculates a 3D rotation around the z-axis.
    /// </summary>
    /// <param name="radians">Angle to rotate in radians</param>
    /// <returns>Matrix3D containing the rotation</returns>
    public static Matrix3D CreateRotationZ(double radians)
    {
        Matrix3D result = Matrix3D.Identity;
        double cosR = Math.Cos(radians);
        double sinR = Math.Sin(radians);

        result[0, 0] = cosR;
        result[0, 1] = -sinR;
        result[1, 0] = sinR;
        result[1, 1] = cosR;
        return result;
    }

    /// <summary>
    /// Creates a matrix where z-axis is the point of rotation
    /// </summary>
    /// <param name="radians">angle to rotate around the point</param>
    /// <param name="centerPoint">the center point around which it will be rotated</param>
    /// <returns>Matrix3D that reflects the rotation around a custom point</returns>
    public static Matrix3D CreateRotationZ(double radians, Point3D centerPoint)
    {
        Matrix3D result = Matrix3D.Identity;

        double cosR = Math.Cos(radians);
        double sinR = Math.Sin(radians);
        // Example: 90 degrees about (1,0,0) gives ax = 1 and ay = -1. (1,0) rotates to (0,1), then
        // shifts back to (1,0).
        double ax = centerPoint.X * (1 - cosR) + centerPoint.Y * sinR;
        double ay = centerPoint.Y * (1 - cosR) - centerPoint.X * sinR;

        result[0, 0] = cosR;
        result[0, 1] = -sinR;
        result[1, 0] = sinR;
        result[1, 1] = cosR;
        result[0, 3] = ax;
        result[1, 3] = ay;

        return result;
    }

    /// <summary>
    /// Create a rotation matrix that is used to transform a 3D point
    /// </summary>
    /// <param name="axis">the axis to rotate around</param>
    /// <param name="angle">the angle to rotate around the axis</param>
    /// <param name="point">the rotation point in 3D space</param>
    /// <returns>A rotation matrix</returns>
    public static Matrix3D CreateRotationMatrix(Vector3D axis, double angle, Point3D point)
    {
        // The terms below hold only for a unit axis.
        axis.Normalize();

        double cosAngle = Math.Cos(angle);
        double sinAngle = Math.Sin(angle);
        double oneMinusCosAngle = 1 - cosAngle;

        // rotation matrix around the axis
        var rotationMatrix = new Matrix3D( new double[4, 4]
        {
            { cosAngle + axis.X * axis.X * oneMinusCosAngle,
              axis.X * axis.Y * oneMinusCosAngle - axis.Z * sinAngle,
              axis.X * axis.Z * oneMinusCosAngle + axis.Y * sinAngle,
              0 },

            { axis.X * axis.Y * oneMinusCosAngle + axis.Z * sinAngle,
              cosAngle + axis.Y * axis.Y * oneMinusCosAngle,
              axis.Y * axis.Z * oneMinusCosAngle - axis.X * sinAngle,
              0 },

            { axis.X * axis.Z * oneMinusCosAngle - axis.Y * sinAngle,
              axis.Y * axis.Z * oneMinusCosAngle + axis.X * sinAngle,
              cosAngle + axis.Z * axis.Z * oneMinusCosAngle,
              0 },

            { 0, 0, 0, 1 }
        });


        var nodePosition = new Vector3D(point.X, point.Y, point.Z);
        var translationToOrigin = CreateTranslation(-nodePosition);
        var translationBack = CreateTranslation(nodePosition);

        // The rightmost matrix acts first: the point is moved to the origin, rotated, and moved
        // back, so point itself stays fixed.
        return translationBack * rotationMatrix * translationToOrigin;
    }

    /// <summary>
    /// Creates a transformation that maps points to the opposite side of the given plane.
    /// </summary>
    /// <param name="plane">The plane to reflect across.</param>
    /// <returns>The reflection matrix.</returns>
    public static Matrix3D CreateReflection(Plane3D plane)
    {
        // Normalizing makes ZAxis unit length, which the 1 - 2n² terms need.
        plane = plane.Normalize();
        Vector3D planeNormal = plane.ZAxis;
        double originDistance = plane.D;

        // Compute the components of the reflection transformation matrix
        double mXX = 1 - 2 * planeNormal.X * planeNormal.X;
        double mXY = -2 * planeNormal.X * planeNormal.Y;
        double mXZ = -2 * planeNormal.X * planeNormal.Z;
        // Each point p maps to p - 2(n·p + D)n, so points with n·p + D = 0 stay fixed. Example: n
        // = (0,0,1) and D = -2 give mZ = 4, which sends z = 0 to z = 4 and leaves z = 2 in place.
        double mX = -2 * originDistance * planeNormal.X;

        double mYX = -2 * planeNormal.Y * planeNormal.X;
        double mYY = 1 - 2 * planeNormal.Y * planeNormal.Y;
        double mYZ = -2 * planeNormal.Y * planeNormal.Z;
        double mY = -2 * originDistance * planeNormal.Y;

        double mZX = -2 * planeNormal.Z * planeNormal.X;
        double mZY = -2 * planeNormal.Z * planeNormal.Y;
        double mZZ = 1 - 2 * planeNormal.Z * planeNormal.Z;
        double mZ = -2 * originDistance * planeNormal.Z;

        // Create the matrix
        return new Matrix3D(new double[4, 4]
            {
                        { mXX, mXY, mXZ, mX },
                        { mYX, mYY, mYZ, mY },
                        { mZX, mZY, mZZ, mZ },
                        { 0, 0, 0, 1 }
            });
    }

    /// <summary>
    /// Negating X mirrors across the Y axis, which is the YZ plane in 3D.
    /// </summary>
    public static Matrix3D CreateReflectionYAxis()
    {
        var matrix = Matrix3D.Identity;
        matrix[0, 0] = -1;
        matrix[1, 1] = 1;
        matrix[2, 2] = 1;
        return matrix;
    }

    /// <summary>
    /// Negating Y mirrors across the XZ plane.
    /// </summary>
    public static Matrix3D CreateReflectionXAxis()
    {
        var matrix = Matrix3D.Identity;
        matrix[0, 0] = 1;
        matrix[1, 1] = -1;
        matrix[2, 2] = 1;
        return matrix;
    }

    /// <summary>
    /// Negating Z mirrors across the XY plane.
    /// </summary>
    public static Matrix3D CreateReflectionZAxis()
    {
        var matrix = Matrix3D.Identity;
        matrix[0, 0] = 1;
        matrix[1, 1] = 1;
        matrix[2, 2] = -1;
        return matrix;
    }

    /// <summary>
    /// Row and col must be 0 to 3; only the array's own bounds check applies.
    /// </summary>
    public double this[int row, int col]
    {
        set { M[row, col] = value; }
        get { return M[row, col]; }
    }

    /// <summary>
    /// Converts a matrix with a translation part to a vector3D.
    /// </summary>
    /// <returns>a Vector3d containing the x, y and z</returns>
    public Primitives.Vector3D ToVector3D()
    {
        // Same numbers as ToLocation, returned as a vector.
        return new Vector3D(M[0, 3], M[1, 3], M[2, 3]);
    }

    /// <summary>
    /// Converts the matrix to array.
    /// </summary>
    /// <returns>The 16 matrix values, row by row.</returns>
    public double[] ToArray()
    {
        return new double[] { M[0, 0], M[0, 1], M[0, 2], M[0, 3],
                              M[1, 0], M[1, 1], M[1, 2], M[1, 3],
                              M[2, 0], M[2, 1], M[2, 2], M[2, 3],
                              M[3, 0], M[3, 1], M[3, 2], M[3, 3] };
    }

    /// <summary>
    /// Extracts the location of a transformation matrix.
    /// </summary>
    /// <returns>The translation part of the transformation matrix as a point.</returns>
    public Point3D ToLocation()
    {
        return new Point3D(M[0, 3], M[1, 3], M[2, 3]);
    }

    /// <summary>
    /// Checks if the matrix contains only translation information.
    /// </summary>
    /// <returns>True if the matrix describes a simple translation.</returns>
    public bool IsTranslationOnly()
    {
        // Exact comparisons, so an almost-identity 3x3 part left by rounding gives false. The
        // translation column is not compared, so any offset passes.
        return M[0, 0] == 1 
               && M[0, 1] == 0 
               && M[0, 2] == 0 
               && M[1, 0] == 0 
               && M[1, 1] == 1 
               && M[1, 2] == 0 
               && M[2, 0] == 0 
               && M[2, 1] == 0 
               && M[2, 2] == 1 
               && M[3, 0] == 0 
               && M[3, 1] == 0 
               && M[3, 2] == 0;
    }

    /// <summary>
    /// Multiply a Matrix3D times another Matrix3D
    /// </summary>
    /// <param name="secondOperation">The second operation</param>
    /// <param name="firstOperation">The first operation</param>
    /// <returns>The result of multiplying two Matrix3D</returns>
    public static Matrix3D Multiply(Matrix3D secondOperation, Matrix3D firstOperation)
    {
        // The product is second·first, so on a column vector first acts before second; swapping
        // the arguments changes the result.
        return secondOperation * firstOperation;
    }

    /// <summary>
    /// Multiply a Matrix3D times another Matrix3D
    /// </summary>
    /// <param name="second">The second operation</param>
    /// <param name="first">The first operation</param>
    /// <returns>The result of multiplying two Matrix3D</returns>
    public static Matrix3D operator *(Matrix3D second, Matrix3D first) => new()
    {
            [0, 0] = (second[0, 0] * first[0, 0]) + (second[0, 1] * first[1, 0]) + (second[0, 2] * first[2, 0]) + (second[0, 3] * first[3, 0]),
            [0, 1] = (second[0, 0] * first[0, 1]) + (second[0, 1] * first[1, 1]) + (second[0, 2] * first[2, 1]) + (second[0, 3] * first[3, 1]),
            [0, 2] = (second[0, 0] * first[0, 2]) + (second[0, 1] * first[1, 2]) + (second[0, 2] * first[2, 2]) + (second[0, 3] * first[3, 2]),
            [0, 3] = (second[0, 0] * first[0, 3]) + (second[0, 1] * first[1, 3]) + (second[0, 2] * first[2, 3]) + (second[0, 3] * first[3, 3]),
            [1, 0] = (second[1, 0] * first[0, 0]) + (second[1, 1] * first[1, 0]) + (second[1, 2] * first[2, 0]) + (second[1, 3] * first[3, 0]),
            [1, 1] = (second[1, 0] * first[0, 1]) + (second[1, 1] * first[1, 1]) + (second[1, 2] * first[2, 1]) + (second[1, 3] * first[3, 1]),
            [1, 2] = (second[1, 0] * first[0, 2]) + (second[1, 1] * first[1, 2]) + (second[1, 2] * first[2, 2]) + (second[1, 3] * first[3, 2]),
            [1, 3] = (second[1, 0] * first[0, 3]) + (second[1, 1] * first[1, 3]) + (second[1, 2] * first[2, 3]) + (second[1, 3] * first[3, 3]),
            [2, 0] = (second[2, 0] * first[0, 0]) + (second[2, 1] * first[1, 0]) + (second[2, 2] * first[2, 0]) + (second[2, 3] * first[3, 0]),
            [2, 1] = (second[2, 0] * first[0, 1]) + (second[2, 1] * first[1, 1]) + (second[2, 2] * first[2, 1]) + (second[2, 3] * first[3, 1]),
            [2, 2] = (second[2, 0] * first[0, 2]) + (second[2, 1] * first[1, 2]) + (second[2, 2] * first[2, 2]) + (second[2, 3] * first[3, 2]),
            [2, 3] = (second[2, 0] * first[0, 3]) + (second[2, 1] * first[1, 3]) + (second[2, 2] * first[2, 3]) + (second[2, 3] * first[3, 3]),
            [3, 0] = (second[3, 0] * first[0, 0]) + (second[3, 1] * first[1, 0]) + (second[3, 2] * first[2, 0]) + (second[3, 3] * first[3, 0]),
            [3, 1] = (second[3, 0] * first[0, 1]) + (second[3, 1] * first[1, 1]) + (second[3, 2] * first[2, 1]) + (second[3, 3] * first[3, 1]),
            [3, 2] = (second[3, 0] * first[0, 2]) + (second[3, 1] * first[1, 2]) + (second[3, 2] * first[2, 2]) + (second[3, 3] * first[3, 2]),
            [3, 3] = (second[3, 0] * first[0, 3]) + (second[3, 1] * first[1, 3]) + (second[3, 2] * first[2, 3]) + (second[3, 3] * first[3, 3]),
    };

    /// <summary>
    /// Transform a Matrix3D by a vector4D
    /// </summary>
    /// <param name="matrix"></param>
    /// <param name="v4"></param>
    public static Vector4D operator *(Matrix3D matrix, Vector4D v4) => matrix.Multiply(v4);

    /// <summary>
    /// Transforms a Matrix3D by a vector4D.
    /// </summary>
    /// <param name="v4">The 4 component vector to use in the transformation</param>
    /// <returns>The result of transforming the 4 component vector from this 3d matrix.</returns>
    public readonly Vector4D Multiply(Vector4D v4)
    {
        // Each row is dotted with (X,Y,Z,W). W = 1 picks up the translation column, and W = 0
        // ignores it.
        double x = Matrix3D.MuliplyRow(this, v4, 0);
        double y = Matrix3D.MuliplyRow(this, v4, 1);
        double z = Matrix3D.MuliplyRow(this, v4, 2);
        double w = Matrix3D.MuliplyRow(this, v4, 3);
        return new Vector4D(x, y, z, w);
    }

    private static double MuliplyRow(Matrix3D matrix, Vector4D vector4D, int row) => matrix[row, 0] * vector4D.X + matrix[row, 1] * vector4D.Y + matrix[row, 2] * vector4D.Z + matrix[row, 3] * vector4D.W;

    /// <summary>
    /// Remaps the y-axis with z-axis.
    /// </summary>
    /// <returns>Rotated matrix according to z-y axis</returns>
    public readonly Matrix3D MapYToZ()
    {
        // Left-multiplying applies the mapping after this matrix's own transform.
        return CreateMapZToY() * this;
    }

    /// <summary>
    /// Creates a matrix that maps the z-Axis to the y-Axis.
    /// </summary>
    /// <returns>y->z axis mapping matrix.</returns>
    public static Matrix3D CreateMapZToY()
    {
        // Rotating -90 degrees about X sends (0,0,1) to (0,1,0) and (0,1,0) to (0,0,-1).
        return CreateRotationX(-Math.PI / 2);
    }

    /// <summary>
    /// Creates a matrix that maps the y-Axis to the z-Axis.
    /// </summary>
    /// <returns>z->y axis mapping matrix.</returns>
    public static Matrix3D CreateMapBackZToY()
    {
        // The +90 degree inverse of CreateMapZToY: (0,1,0) goes back to (0,0,1).
        return CreateRotationX(Math.PI / 2);
    }

    /// <summary>
    /// Moves the location into the true-center frame with Item1, reprojects it, and returns it with
    /// Item2. Only the translation column changes; rotation and scale are kept.
    /// </summary>
    public Matrix3D Reproject(Point3D currentCenter, Point3D trueCenter, ReprojectionDelegate reprojectionMethod)
    {
        var transforms = CoordinatesConverter.GetTransformsToTrueCenterAndBack(currentCenter, trueCenter, reprojectionMethod);
        var location = ToLocation();
        var translatedToTruePosition = location.Transform(transforms.Item1);
        var reprojected = reprojectionMethod.Invoke(translatedToTruePosition.X,
            translatedToTruePosition.Y);
        // Reprojection takes only X and Y, so Z is carried over as is.
        var translatedToReprojectionPosition = new Point3D(reprojected.x, reprojected.y, translatedToTruePosition.Z);
        var backToLocation = translatedToReprojectionPosition.Transform(transforms.Item2);

        // Cloning keeps this matrix's array unchanged. A plain struct copy would share it, and the
        // writes below would alter this matrix.
        var newMatrix = new Matrix3D((double[,])M.Clone());
        newMatrix.M[0, 3] = backToLocation.X;
        newMatrix.M[1, 3] = backToLocation.Y;
        newMatrix.M[2, 3] = backToLocation.Z;
        return newMatrix;
    }

    /// <summary>
    /// Creates a 4x4 matrix representing rotation around an arbitrary axis
    /// </summary>
    /// <param name="axis">The axis to rotate around.</param>
    /// <param name="angle">The angle to rotate.</param>
    public static Matrix3D CreateFromAxisAngle(Vector3D axis, double angle)
    {
        // a: rotation axis, assumed to be a unit vector
        // r: rotation angle, in radians
        double x = axis.X;
        double y = axis.Y;
        double z = axis.Z;
        // Negating the sine gives the same signs as CreateRotationMatrix. Both build the same
        // rotation for the same unit axis and angle, here with no translation.
        double s = -Math.Sin(angle);
        double c = Math.Cos(angle);

        double xx = x * x;
        double yy = y * y;
        double zz = z * z;
        double xy = x * y;
        double xz = x * z;
        double yz = y * z;

        var matrix = Matrix3D.Identity;
        matrix.M[0, 0] = xx + (c * (1 - xx));
        matrix.M[0, 1] = xy - (c * xy) + (s * z);
        matrix.M[0, 2] = xz - (c * xz) - (s * y);
        matrix.M[1, 0] = xy - (c * xy) - (s * z);
        matrix.M[1, 1] = yy + (c * (1 - yy));
        matrix.M[1, 2] = yz - (c * yz) + (s * x);
        matrix.M[2, 0] = xz - (c * xz) + (s * y);
        matrix.M[2, 1] = yz - (c * yz) - (s * x);
        matrix.M[2, 2] = zz + (c * (1 - zz));
        return matrix;
    }
}
