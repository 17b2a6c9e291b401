using Microsoft.Xna.Framework;

namespace selnero.GameDebug
{
    // SKELETON: to be written (issue 5)
    public class FpsCounter : DrawableGameComponent
    {
        public FpsCounter(Game game)
            : base(game)
        {
        }
    }
}
