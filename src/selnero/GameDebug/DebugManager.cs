using Microsoft.Xna.Framework;

namespace selnero.GameDebug
{
    // SKELETON: to be written (issue 5)
    public class DebugManager : GameComponent
    {
        public DebugManager(Game game)
            : base(game)
        {
        }
    }
}
