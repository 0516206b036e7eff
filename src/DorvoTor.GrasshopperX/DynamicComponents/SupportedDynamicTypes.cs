/*
 * Record holding one value of each type the dynamic components handle: scalars, a string, Rhino
 * geometry and test records, plus list forms of bools, points and test objects.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace DorvoTor.GrasshopperX.DynamicComponents
{
    public record SupportedDynamicTypes(
        bool Bool,
        List<bool> Bools,
        int Integer,
        float Float,
        double Double,
        string String,
        Point3d Point3d,
        List<Point3d> Points3d,
        Vector3d Vector3d,
        Line Line,
        Curve Curve,
        Surface Surface,
        Brep Brep,
        Mesh Mesh,
        SubD? SubD,
        Tests.TestObjectWithConstructor TestObject,
        List<Tests.TestObjectWithConstructor> TestObjects
    );
}
