// Stand-in for the ImageCircle.Forms.Plugin package, which no registry serves here: an image
// that a platform would draw in a circle.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
