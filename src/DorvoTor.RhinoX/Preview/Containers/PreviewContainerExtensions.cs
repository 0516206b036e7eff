/*
 * Bakes each visible preview object of a container into Rhino, passing its name or an empty
 * string.
 */
using DorvoTor.RhinoX.Preview.Interfaces;

namespace DorvoTor.RhinoX.Preview.Containers
{
    public static class PreviewContainerExtensions
    {
        public static void PutToRhino(this PreviewContainer_RH pc)
        {
            BakePreviewBases(pc);
        }

        private static void BakePreviewBases(PreviewContainer_RH pc)
        {
            foreach (IRhinoDisplayable prev in pc.GetAllPreviewObjects())
            {
                // Hidden objects are skipped, not baked.
                if (prev.IsVisible)
                {
                    prev.PutToRhino(prev.Name ?? "");
                }
            }
        }
    }
}
