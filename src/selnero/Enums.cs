#region Using Statements
#endregion

namespace selnero
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
    /// <summary>ゲーム状態（処理違い）</summary>
    public enum iMode
    {
        /// <summary>
        /// Values run from 0 in declaration order, so inserting a member changes the number of
        /// every member after it.
        /// </summary>
        iOpening = 0, //オープニング
        iWait, //待ち
        iLoading, //ロード中

        iMenuOpen, //メニュー開
        iMenuWait, //メニュー操作

        iGameInit, //初回時
        iStageInit, //レベル開始
        iThrowInit,     //武器初期化
        iThrowNext, //次の武器
        
        iMove, //移動
        iDrop, //落下予備
        iDropCheck, //落下予備2（めり込み直し）
        iDropAction, //落下Now!!
        iDroped, //落下しき

        iStageClearPlus0, //クリアしたら+
        iStageClearPlus1, //クリアしたら+
        iStageClearPlus2, //クリアしたら+
        iStageClearPlus3, //クリアしたら+
        iStageClearBonus, //ボーナス
        iStageClearBonusWait,//ボーナスの前待
        iStageClearBonusWait_KeyWait,//ボーナスの前待
        iStageClearBonusWait_End,//ボーナスの前待
        iStageClearBefore01, //次へ進むか選択前
        iStageClearBefore02, //次へ進むか選択前

        iClearPlus,

        iGradeClearWait, //次の難易度へ進むか選択前

        iGameOverWait, //ゲームオーバー操作

        iSaveAndMenuBack,       //セーブしてメニュー戻り
        iMenuBack,              //メニューに戻る
    
        iNothing,               //何も無い状態　一時的な
        iGiveUp,                //ギブアップ
        iNone,                  //未設定（起動時）
    }

    public enum enSky
    {
        /// <summary>
        /// Ordered from dawn to late night. ComMap sets these from the sky names given under the
        /// "その地A" key.
        /// </summary>
        i01asayake = 0,
        i02asa,
        i03hiru,
        i04yuu,
        i05yoru,
        i06yonaka
    }
    public enum enVehicle
    {
        i01_Hikousen = 0,
        i02_Airplain,
        i03_Ship,
        i04_Whale,
        i05_tanker,
        i06_bighikosen,
        i07_AirJet,
        i08_ahiru,
        i09_ship2,
        i10_kame,
        i11_airplane2,
        i12_yacht,
    }
}
