/*
 * Holds two name sequences, names to hide and names to show, stored exactly as passed in and
 * replaceable through the setters.
 */
using System.Collections.Generic;

namespace DorvoTor.RhinoX.Preview
{
    public class PreviewFilter_RH
    {
        public PreviewFilter_RH(IEnumerable<string> hiddenNames, IEnumerable<string> showNames)
        {
            this.HideNames = hiddenNames;
            this.ShowNames = showNames;
        }

        public IEnumerable<string> HideNames { get; set; }
        public IEnumerable<string> ShowNames { get; set; }
    }
}
