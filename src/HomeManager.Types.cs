/*
 * Declares the enums and a delegate nested in HomeManager for gacha, dungeon, connection, daily
 * update, mix and evolution checks. It also defines a page that waits some frames, starts the
 * treasure hunter scene once, and then keeps turning the loading dialog off while a connection
 * runs.
 */
using UnityEngine;
using System;
using CYSAREX;
using TreasureHunter;


public partial class HomeManager : Singleton<HomeManager>
{
    //--- member classes

    public enum ConfirmGachaPressType : int
    {
        Scout1,
        Scout10,
        Premium,
        PremiumMulti,
        Event,
        OpenView,
        Back,
        Shop,
    }

    public enum DungeonType : int
    {   Quest, 
        Arena, 
        Event,
        HardQuest,  
    }

    /// <summary>
    /// Each member is a separate bit, so several wait reasons can be combined and tested together;
    /// for example, Auth | PlayerInfo is 5.
    /// </summary>
    [Flags]
    public enum ConnectWaitStatus
    {
        Auth = 1 << 0, // 認証
        SaveDeck = 1 << 1, // デッキ保存
        PlayerInfo = 1 << 2,
        Tutorial = 1 << 3,
        Maintenance = 1 << 4, // メンテナンス中
        
        SaveAuraBook      = 1 << 5, // オーラ図鑑保存		
    }

    enum DailyUpdate
    {
        None,
        LoginBonus, // ログボ更新
        RollOver, // 日付の変更
    }

    enum StartPhase : int
    {
        Home = 0,
        ClearDungeon,   // ダンジョンクリア直後
        ClearAreana,    // バトルアリーナクリア直後
    }

    public enum GachaPhase : int
    {
        Top = 0,
        Confirm,
        Webview,
    }

    enum GachaType : int
    {
        Point = 0,
        Rare,
		Event,
    }

    enum MixCheck : int
    {
        OK = 0,
        NOT_MONEY,  // お金が足りません
        NO_MATERIAL,    // 少なくとも素材に1つのユニットは必要です
        STATES_MAX,     // ステータスがすでにMAXです
        OVER_POWERUP,   // 能力開放数が上限を超えます。
        NON_VALID_RARE, // 指定されたプレイヤーランク以下のユニットが含まれています。
        MAX_PARAM_BOOST,       // パラメーターブーストLVがMAXの素材ユニットが設定されています.
    }

    public enum EvoCheck : int
    {
        OK = 0,
        USE_MATERIAL_DECK,  // 進化素材がデッキで使用されています
        USE_MATERIAL_FAVORITE,  // 進化素材にお気に入りユニットが選択されてます
        NOT_BASEUNIT_LEVEL_MAX, // 進化対象のレベルがMAXではありません
        NOT_MONEY,  // お金が足りません
        SHORTAGE_MATERIAL,  // 素材が足りません
        NOT_MATERIAL_LEVEL_MAX, // 素材ユニットのレベルがMAX以外です
        IN_DECK_BASE_UNIT_FROM_UNIT_TO_MATERIAL,    // デッキに入れてある進化対象ユニットを素材に設定しました。
    }

    /// <summary>
    /// The two directions carry opposite signs, -1 and 1.
    /// </summary>
    enum FlickDir
    {
        Right = -1,
        Left = 1,
    }

    public delegate void LongPressCallBack();

    //--- class

    public partial class PageTreasureHunterLoading : Home.PageBase
    {
        private enum Phase
        {
            Wait,
            Start,
            Idle,
        }

        /// <summary>
        /// The page runs a small state machine: Wait counts frames up to WAIT_FRAME, Start launches
        /// the treasure hunter, and Idle only watches the loading dialog.
        /// </summary>
        public override void Update()
        {
            base.Update();

            // 非アクティブ時
            if (isOnChanged && !isOn)
            {
                // Runs on the frame the page turns inactive, so the dialog does not stay up after
                // leaving.
                hm.sceneLoadingDialog.Disabled();
            }

            if (isOn)
            {
                switch (phase)
                {
                    case Phase.Wait:
                        ++transitFrame;

                        if (transitFrame >= WAIT_FRAME)
                        {
                            SetPhase(Phase.Start);
                        }

                        break;

                    case Phase.Start:

                        // The next line moves to Idle on the same frame, so this call is made once
                        // per entry into Start.
                        SceneManagerTreasureHunter.StartTreasureHunter(hm);

                        //ここでもローディングが開始されるので、念のためそれを回避する。
                        SetPhase(Phase.Idle);
                        break;

                    case Phase.Idle:

                        // Checked every frame while in Idle: the dialog is turned off whenever it
                        // is on and hm.isConnecting is true.
                        if (hm.sceneLoadingDialog.IsOn)
                        {
                            if (hm.isConnecting)
                            {
                                hm.sceneLoadingDialog.Disabled();
                            }
                        }
                        break;
                }
            }
        }
    }
}
