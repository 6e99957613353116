/*
 * Gathers the game's shared enums and constants: field stages, game states, sound names, stage
 * piece types, a layer index, gameplay limits, scene names and tags. None of it holds state. Const
 * values are copied into calling code at compile time, so changing one means rebuilding everything
 * that uses it.
 */
using UnityEngine;

/// <summary>
/// プログラムにわずらわしい定数を排除するのに役に立つ。
/// </summary>
namespace Nyancopter{
    /// <summary>
    /// マップのフィールドの形態。
    /// </summary>
    public enum FieldStage{
        /// <summary>
        /// Values are set explicitly, so reordering members keeps their numbers; casting an int
        /// outside 0 to 2 still gives a FieldStage, just an unnamed one.
        /// </summary>
        Forest = 0,
        Snow = 1,
        Volcano = 2
    }
    /// <summary>
    /// ゲームの進行状態
    /// </summary>
    public enum GameState{
        /// <summary>
        /// Implicit numbering starts at 0, so HowToPlay is both 0 and default(GameState).
        /// </summary>
        HowToPlay,
        Ready,
        Play,
        Goal,
        GameOver,
        Invincible,
        Pause
    }
    /// <summary>
    /// SoundManager.csで使うSE、BGMの名前群
    /// </summary>
    public static class Sound{
        /// <summary>
        /// The compiler checks none of these strings against any asset, so renaming a clip means
        /// changing its constant by hand.
        /// </summary>
        public const string BGMOthers = "bgm_others";
        public const string BGMForest = "bgm_field_forest";
        public const string BGMSnow = "bgm_field_snow";
        public const string BGMVolcano = "bgm_field_volcano";
        public const string BGMGame1 = "bgm_game_1";
        public const string BGMGame2 = "bgm_game_2";
        public const string BGMGame3 = "bgm_game_3";
        public const string BGMGame4 = "bgm_game_4";
        public const string BGMGame5 = "bgm_game_5";
        public const string SEButton = "se_select_button";
        public const string SEGameFailure = "se_game_failure";
        public const string SEGameNoise = "se_game_noise";
        public const string SEGameAllMouse = "se_get_all_mouse";
        public const string SEGameMouse = "se_get_mouse";
        public const string SEResultFailure = "se_result_failure";
        public const string SEResultGoal = "se_result_success";
        public const string SEGameStart = "se_select_gamestart";
    }
    /// <summary>
    /// StageCreateDataを生成する時に使う
    /// </summary>
    public enum StageDataType{
        /// <summary>
        /// None is 0, the value of any unset StageDataType field or array element.
        /// </summary>
        None,
        StartGoal,
        Block,
        Mouse,
        Rocket,
        Airplane,
        Volcano,
        Propeller,
        Crane,
        Cave,
        Tree1,
        Tree2
    }
    /// <summary>
    /// レイヤー目次
    /// </summary>
    public static class Layer{
        /// <summary>
        /// This is a layer index, not a mask; the mask bit for it is 1 &lt;&lt; 8.
        /// </summary>
        public const int StartGoal = 8;
    }
    /// <summary>
    /// パラメーターの標準値
    /// </summary>
    public static class GameParam{
        public const int MaxStageCount = 40;
        public const int MaxStarCount = 360;
        public const int DefaultMaxEnableStage = 3;
        public const int AddingEnableStage = 3;
        public const int CountStarReleaseVolcano = 120;
        public const int CountInitCharactor = 1;
        public const float MaxTimer = 999.99f;
        public const int MaxPossesionCharacter = 99;
        public const int FPSHigh = 30;
        public const int FPSLow = 15;
    }
    /// <summary>
    /// いろんなシーンの名前が入ってる。
    /// </summary>
    public static class SceneName{
        /// <summary>
        /// Like the sound names, these strings go unchecked by the compiler.
        /// </summary>
        public const string Top = "Top";
        public const string FieldMap = "FieldMap";
        public const string Shop = "Shop";
        public const string Game = "Game";
        public const string Goal = "Goal";
        public const string GameOver = "GameOver";
    }

    //----------------
    //     Tag     //
    //-------------
    public static class TagName{
        /// <summary>
        /// Unity tags must exist in the project's tag list, and these strings must match those
        /// entries exactly.
        /// </summary>
        public const string Player = "Player";
        public const string StartGoal = "StartGoal";
        public const string Block = "Block";
        public const string Mouse = "Mouse";
        public const string Hole = "Hole";
        public const string Wall = "Wall";
        public const string Obstacle = "Obstacle";
        public const string ObstacleRepeater = "ObstacleRepeater";
    }
}
