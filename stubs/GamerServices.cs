// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, marketplace and
// system message boxes), which no registry serves. The sign-in and billing services are not rebuilt:
// nobody is signed in, the game is unpaid (trial mode) and the marketplace sells nothing. Message
// boxes are written to the console and answered at once with their focus button.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>The gamer services component: there is no service to pump, so it does nothing.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public enum MessageBoxIcon
    {
        None,
    }

    public static class Guide
    {
        /// <summary>
        /// The billing stand-in answers unpaid. Only a test's own call may switch it off; the game
        /// never does.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>No system overlay is ever shown: every request finishes at once.</summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>There is no marketplace: nothing is bought.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("[" + title + "] " + text + " (" + string.Join(" / ", buttons) + ")");
            IAsyncResult result = new CompletedAsyncResult(state, focusButton);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((CompletedAsyncResult)result).Value;
        }
    }

    public abstract class Gamer
    {
        /// <summary>Nobody is signed in.</summary>
        public static IList<SignedInGamer> SignedInGamers
        {
            get { return new SignedInGamer[0]; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get; private set; }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
