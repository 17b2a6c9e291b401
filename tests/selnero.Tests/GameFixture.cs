using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using selnero;
using Xunit;

namespace selnero.Tests
{
    /// <summary>
    /// The one game every test shares: CsLanguage.SetDictionary may run once per process. The
    /// storage stand-in's folder points at a temporary folder.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly string SaveRoot;
        public readonly GameStateManagementGame Game;
        public readonly ScreenManager Mgr;

        public GameFixture()
        {
            SaveRoot = Path.Combine(Path.GetTempPath(), "selnero-tests-" + Guid.NewGuid().ToString("N"));
            StorageDevice.RootFolder = SaveRoot;
            Game = new GameStateManagementGame();
            Mgr = Game.Components.OfType<ScreenManager>().First();
            Game.RunOneFrame();
        }

        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.RunOneFrame();
            }
        }

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(SaveRoot))
            {
                Directory.Delete(SaveRoot, true);
            }
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
