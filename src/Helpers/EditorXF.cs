/*
 * Editor subclass that calls InvalidateMeasure on every text change, so layout measures it again
 * as its content grows or shrinks.
 */
using Xamarin.Forms;

namespace Velvozo.Helpers
{
    public class EditorXF : Editor
    {
        public EditorXF()
        {
            this.TextChanged += (sender, e) =>
            {
                InvalidateMeasure();
            };
        }
    }
}
