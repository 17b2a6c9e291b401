/*
 * Exercises GameSaveData, MyLevel, ComMap and MenuButton directly, with no fixture, so these tests
 * run outside the "Game" collection and need no running game. They pin down the clamping, capping
 * and lookup rules that the job tests reach through the screens.
 */
using Microsoft.Xna.Framework;
using selnero;
using Xunit;

namespace selnero.Tests
{
    /// <summary>The rules the jobs rest on that need no running game.</summary>
    public class RuleTests
    {
        [Fact]
        public void SetMapClampsEveryIndexAndNeverPicksMapZero()
        {
            GameSaveData data = new GameSaveData();

            // iSetMap clamps each index: (5, 9, 0) gives (2, 4, 1), and (-1, -1, 99) gives (0, 0,
            // 10).
            data.iSetMap(5, 9, 0);
            Assert.Equal(new[] { 2, 4, 1 }, new[] { data.LL00, data.LG01, data.LM02 });

            data.iSetMap(-1, -1, 99);
            Assert.Equal(new[] { 0, 0, 10 }, new[] { data.LL00, data.LG01, data.LM02 });

            // iMapAdd adds to the current indices and clamps: from (0, 0, 10), adding (0, 2, 5)
            // gives (0, 2, 15), which is held at (0, 2, 10).
            data.iMapAdd(0, 2, 5);
            Assert.Equal(new[] { 0, 2, 10 }, new[] { data.LL00, data.LG01, data.LM02 });
        }

        [Fact]
        public void HighScoreIsCappedAtThirtyAndOnlyRaised()
        {
            GameSaveData data = new GameSaveData();

            // A score of 45 is stored as 30, and a later, lower 12 leaves it at 30.
            data.iSetHighScore(1, 2, 45);
            Assert.Equal(30, data.HighScores[1][2].Score);

            data.iSetHighScore(1, 2, 12);
            Assert.Equal(30, data.HighScores[1][2].Score);
        }

        [Fact]
        public void CupGradeFollowsTheLevelsSummedHighScores()
        {
            GameSaveData data = new GameSaveData();
            // A fresh save sums to nothing and gets 無し. Twenty in each of the five grades sums to
            // 100, and 100, 140 and 150 give 銅, 銀 and 金.
            Assert.Equal((int)GlobalsGame.EnumCupGrade.無し, data.iGetCupGrade(data.iGetLvHighScore(0)));

            for (int grade = 0; grade <= data.Max01Grade; grade++)
            {
                data.iSetHighScore(0, grade, 20);
            }
            Assert.Equal(100, data.iGetLvHighScore(0));
            Assert.Equal((int)GlobalsGame.EnumCupGrade.銅, data.iGetCupGrade(100));
            Assert.Equal((int)GlobalsGame.EnumCupGrade.銀, data.iGetCupGrade(140));
            Assert.Equal((int)GlobalsGame.EnumCupGrade.金, data.iGetCupGrade(150));
        }

        [Fact]
        public void OptionValuesMapBackToTheirLabels()
        {
            // The options screen stores none 0, low 0.35, normal 0.5 and high 0.9, and shows the
            // current choice from these labels.
            GameSaveData data = new GameSaveData();
            Assert.Equal(new[] { "なし", "小さい", "普通", "大きい" },
                new[] { data.iGetVolumeMusic(0), data.iGetVolumeMusic(0.35f), data.iGetVolumeMusic(0.5f), data.iGetVolumeMusic(0.9f) });
            Assert.Equal(new[] { "なし", "小さい", "普通", "大きい" },
                new[] { data.iGetVolumeSE(0), data.iGetVolumeSE(0.35f), data.iGetVolumeSE(0.5f), data.iGetVolumeSE(0.9f) });
            Assert.Equal(new[] { "なし", "弱い", "普通", "強い" },
                new[] { data.iGetVibration(0), data.iGetVibration(0.35f), data.iGetVibration(0.5f), data.iGetVibration(0.9f) });
        }

        [Fact]
        public void MedalBandsGiveStarsByDropsUsed()
        {
            // Bands 0–4, 5–7 and 8–10 give band indexes 0, 1 and 2 by drops used, and 3 past the
            // last band. The star count is three minus the index, so 4 drops earn 3 stars and 11
            // earn 0. Band 0 prints as "1～4".
            MyLevel level = new MyLevel();
            level.iMedal[0] = new MyLevel.MedalS(0, 4);
            level.iMedal[1] = new MyLevel.MedalS(5, 7);
            level.iMedal[2] = new MyLevel.MedalS(8, 10);

            Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { level.iGetMedal(4), level.iGetMedal(5), level.iGetMedal(10), level.iGetMedal(11) });
            Assert.Equal(new[] { 3, 2, 1, 0 }, new[] { level.iGetMedalCount(4), level.iGetMedalCount(5), level.iGetMedalCount(10), level.iGetMedalCount(11) });
            Assert.Equal("1～4", level.iMedal[0].getString());
        }

        [Fact]
        public void EveryMapOfEveryGradeBuilds()
        {
            // Builds all 150 maps (3 difficulties × 5 grades × 10 maps), each needing non-null
            // rows 0 to 17 and a border line above the area's bottom minus 32; the last map of the
            // top grade has a clear border of 26.
            Rectangle area = new Rectangle(330, 33, 679, 654);
            for (int lv = 0; lv <= 2; lv++)
            {
                for (int grade = 0; grade <= 4; grade++)
                {
                    for (int map = 1; map <= 10; map++)
                    {
                        MyLevel level = ComMap.iCreateMapSub(lv, grade, map, area);
                        // iStageCreate reads rows 0 to 17.
                        for (int row = 0; row < 18; row++)
                        {
                            Assert.False(level.iMap[row] == null, MyLevel.gradestr[grade] + map + " row " + row);
                        }
                        Assert.True(level.iBorderLine < area.Bottom - 32, MyLevel.gradestr[grade] + map + " line");
                    }
                }
            }
            Assert.Equal(26, ComMap.iCreateMapSub(2, 4, 1, area).iGradeClearBorder);
        }

        [Fact]
        public void MenuButtonIndexIsClampedToItsList()
        {
            MenuButton button = new MenuButton("はじめから_グレードD_D", new[] { "はじめから_グレードD_D", "はじめから_グレードC_C" });

            // SetIndex inside the list changes Text and returns true. Out of range, either way, it
            // returns false and keeps Text. GetIndex returns -1 for text not in the list.
            Assert.True(button.SetIndex(1));
            Assert.Equal("はじめから_グレードC_C", button.Text);
            Assert.False(button.SetIndex(2));
            Assert.Equal("はじめから_グレードC_C", button.Text);
            Assert.False(button.SetIndex(-1));
            Assert.Equal(0, button.GetIndex(button.Text));
            Assert.Equal(-1, button.GetIndex("オプション"));
        }
    }
}
