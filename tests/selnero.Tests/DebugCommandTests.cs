/*
 * Drives the debug console through its keyboard handler and its command host methods against the
 * shared running game. Each test registers and unregisters its own commands and listeners, so the
 * console is left as it was found.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using selnero.GameDebug;
using Xunit;

namespace selnero.Tests
{
    [Collection("Game")]
    public class DebugCommandTests
    {
        private readonly GameFixture fixture;
        private readonly DebugCommandUI ui;

        public DebugCommandTests(GameFixture fixture)
        {
            this.fixture = fixture;
            ui = (DebugCommandUI)fixture.Game.Services.GetService(typeof(IDebugCommandHost));
        }

        private void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                // Each key is pressed alone and then released, so HandleKeyboard sees a fresh
                // press every time.
                ui.HandleKeyboard(new KeyboardState(key));
                ui.HandleKeyboard(new KeyboardState());
            }
        }

        private class Listener : IDebugEchoListner
        {
            public readonly List<DebugCommandMessage> Types = new List<DebugCommandMessage>();
            public void Echo(DebugCommandMessage messageType, string text) { Types.Add(messageType); }
        }

        [Fact]
        public void TypedLineReachesRegisteredCallback()
        {
            string gotCommand = null;
            IList<string> gotArgs = null;
            ui.RegisterCommand("tst", "test", (host, command, arguments) => { gotCommand = command; gotArgs = arguments; });

            // Tab shows the console, the keys type "tst a 12", and Enter runs it, so the callback
            // receives tst and [a, 12].
            Press(Keys.Tab, Keys.T, Keys.S, Keys.T, Keys.Space, Keys.A, Keys.Space, Keys.D1, Keys.D2, Keys.Enter);
            Assert.True(ui.Visible);
            Press(Keys.Tab);
            ui.UnregisterCommand("tst");

            Assert.False(ui.Visible);
            Assert.Equal("tst", gotCommand);
            Assert.Equal(new[] { "a", "12" }, gotArgs);
        }

        [Fact]
        public void OverAStagePlayStopsAndDebugCrowPosMovesTheBird()
        {
            fixture.Fly();

            // Opening the console is expected to stop stage play, so the crow's X stays put over
            // three steps.
            Press(Keys.Tab);
            fixture.Step(1);
            float x = fixture.Mgr.iData.iCrowPos.X;
            fixture.Step(3);
            Assert.Equal(x, fixture.Mgr.iData.iCrowPos.X);

            // The command line goes through the same host as typed input.
            ui.ExecuteCommand("debug crow pos 200");
            Assert.Equal(200f, fixture.Mgr.iData.iCrowPos.X);
            Press(Keys.Tab);
            fixture.Step(3);
            // Once the console is closed, play resumes and moves the crow away from 200.
            Assert.NotEqual(200f, fixture.Mgr.iData.iCrowPos.X);
        }

        [Fact]
        public void UnknownCommandEchoesError()
        {
            Listener listener = new Listener();
            ui.RegisterEchoListner(listener);
            ui.ExecuteCommand("nosuchcommand 1");
            ui.UnregisterEchoListner(listener);
            // An unknown first word reaches listeners as an Error message.
            Assert.Contains(DebugCommandMessage.Error, listener.Types);
        }
    }
}
