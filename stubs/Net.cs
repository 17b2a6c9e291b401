// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net (Xbox LIVE networking), which no registry
// serves. The game only names the namespace in `using` directives and calls nothing in it.
namespace Microsoft.Xna.Framework.Net
{
}
