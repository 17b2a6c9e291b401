using Microsoft.Xna.Framework;

namespace selnero.GameDebug
{
    // SKELETON: to be written (issue 5)
    public class DebugCommandUI : DrawableGameComponent
    {
        public DebugCommandUI(Game game)
            : base(game)
        {
        }
    }
}
