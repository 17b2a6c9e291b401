namespace selnero
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// ゲーム エンジンのメイン エントリ ポイント。
        /// </summary>
        static void Main()
        {
            using (GameStateManagementGame game = new GameStateManagementGame())
            {
                game.Run();
            }
        }
    }
#endif
}
