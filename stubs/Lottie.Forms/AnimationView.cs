// Stand-in for Lottie.Forms' AnimationView: a view that names the animation it would play.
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
