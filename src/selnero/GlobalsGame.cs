/*
 * Enumerations shared across the game for the chosen language and the cup grade, each starting at
 * 0 with consecutive integer values.
 */
namespace selnero
{
    /// <summary>
    /// ゲーム全体で使う列挙
    /// </summary>
    public static class GlobalsGame
    {
        /// <summary>言語（CsLanguage.iLanguage と GameSaveData.iLanguage の値）</summary>
        public enum EnumLanguage
        {
            日本語 = 0,
            English = 1,
        }

        /// <summary>カップの段階（値はカップ画像の列）</summary>
        public enum EnumCupGrade
        {
            無し = 0,
            銅,
            銀,
            金,
        }
    }
}
