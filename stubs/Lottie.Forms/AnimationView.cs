// Stand-in for the Lottie.Forms package, which no registry serves here: a view that names its
// animation file; the animation is never played.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        public string Animation { get; set; }
        public bool Loop { get; set; }
        public bool AutoPlay { get; set; }
    }
}
