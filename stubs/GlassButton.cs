// Stand-in for the third-party Glass button control (Glass.GlassButton), which no package
// registry serves: a plain Button with the GlowColor property that MainForm sets.
using System.Drawing;
using System.Windows.Forms;

namespace Glass
{
    public class GlassButton : Button
    {
        private Color glowColor = Color.White;

        public Color GlowColor
        {
            get { return glowColor; }
            set { glowColor = value; }
        }
    }
}
