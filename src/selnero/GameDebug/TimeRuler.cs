using Microsoft.Xna.Framework;

namespace selnero.GameDebug
{
    // SKELETON: to be written (issue 5)
    public class TimeRuler : DrawableGameComponent
    {
        public TimeRuler(Game game)
            : base(game)
        {
        }
    }
}
