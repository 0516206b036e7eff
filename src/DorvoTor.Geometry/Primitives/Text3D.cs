/*
 * A text string placed on a Plane3D with a height and a justification; it can be deep-copied and
 * moved by a matrix.
 */
using DorvoTor.Common.Interfaces;
using DorvoTor.Geometry.Interfaces;
using DorvoTor.Geometry.Mathematics;

namespace DorvoTor.Geometry.Primitives
{
    public class Text3D : IDeepCopyable<Text3D>, ITransformable<Text3D>
    {
        public Text3D(string text, Plane3D plane, float height, TextJustification textJustification = TextJustification.Center)
        {
            Text = text;
            Plane = plane;
            Height = height;
            TextJustification = textJustification;
        }
        public string Text { get; set; }
        public Plane3D Plane { get; set; }
        public float Height { get; set; }
        public TextJustification TextJustification { get; set; }    
        public Text3D DeepCopy()
        {
            return new Text3D(Text, Plane, Height, TextJustification);
        }

        public Text3D Transform(Matrix3D matrix)
        {
            // Unlike the struct primitives, this changes the instance itself and returns it, so
            // the caller's object moves too.
            this.Plane = Plane.Transform(matrix);
            return this;
        }
    }
}
