// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the phone's soft keyboard: there is none
// here, so it only keeps whether it was asked to show.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled { get; set; }
    }
}
