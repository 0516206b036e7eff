// Stand-in for Grasshopper: the conversions the plug-in's data passes through.
using System.Drawing;
using System.Globalization;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel;

public static class GH_Convert
{
    public static Rectangle ToRectangle(RectangleF rec) => Rectangle.Round(rec);

    // Raw values become their goo; null stays null; types without a goo of their own go into a GH_ObjectWrapper.
    public static IGH_Goo ToGoo(object data) => data switch
    {
        null => null,
        IGH_Goo goo => goo,
        int i => new GH_Integer(i),
        double d => new GH_Number(d),
        bool b => new GH_Boolean(b),
        string s => new GH_String(s),
        Color c => new GH_Colour(c),
        Point3d p => new GH_Point(p),
        Vector3d v => new GH_Vector(v),
        Line l => new GH_Line(l),
        Polyline pl => new GH_Curve(pl.ToPolylineCurve()),
        Curve c => new GH_Curve(c),
        Surface s => new GH_Surface(s),
        Brep b => new GH_Brep(b),
        Mesh m => new GH_Mesh(m),
        SubD s => new GH_SubD(s),
        _ => new GH_ObjectWrapper(data),
    };

    // Goo of type T is handed out as it is; otherwise the goo casts itself to T, or a new goo of type T casts from it;
    // failing that, the owner gets an error.
    internal static bool CastGoo<T>(IGH_Goo goo, ref T target, GH_ActiveObject owner)
    {
        if (goo is T same) { target = same; return true; }
        T cast = default;
        if (goo.CastTo(ref cast)) { target = cast; return true; }
        if (typeof(IGH_Goo).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
        {
            var made = (IGH_Goo)Activator.CreateInstance(typeof(T));
            if (made.CastFrom(goo)) { target = (T)made; return true; }
        }
        owner.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {goo.TypeName} to {typeof(T).Name}");
        return false;
    }

    // Goo is read through its value; numbers, booleans and texts convert into one another (numbers round to integers),
    // and a text "x,y,z" or "{x,y,z}" reads as a point.
    internal static bool Cast<Q>(object data, out Q target)
    {
        if (data is IGH_Goo goo) data = goo.ScriptVariable();
        target = default;
        if (data is Q q) { target = q; return true; }
        if (data is string text && target is Point3d)
        {
            var c = text.Trim('{', '}', ' ').Split(',').Select(x => double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : double.NaN).ToArray();
            if (c.Length != 3 || c.Any(double.IsNaN)) return false;
            target = (Q)(object)new Point3d(c[0], c[1], c[2]);
            return true;
        }
        if (data is not IConvertible || Type.GetTypeCode(typeof(Q)) == TypeCode.Object) return false;
        try { target = (Q)Convert.ChangeType(data, typeof(Q), CultureInfo.InvariantCulture); return true; }
        catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException) { return false; }
    }
}
