using UnityEngine;

namespace Nyancopter{
    /// <summary>
    /// CountNeverShowReviewDialog is -1, a count that play totals cannot reach as a positive
    /// number.
    /// </summary>
    public static class Constant{
        /// <summary>
        /// 何回プレイしたらレビューを促すダイアログを出すか
        /// </summary>
        public const int CountShowReviewDialog = 5;
        /// <summary>
        /// 何回プレイしたらレビューを促すダイアログを出さないか
        /// </summary>
        public const int CountNeverShowReviewDialog = -1;
        /// <summary>
        /// ランキングの星の情報を格納するキーのID
        /// </summary>
        public const string LobiRankingStarCountID = "star_count";
        /// <summary>
        /// 何回プレイしたら動画広告ボタンをすぐに表示させるか
        /// </summary>
        public const int CountShowButtonMovieAD = 5;
        /// <summary>
        /// ユニティアドカウンターを取りに行くキー
        /// </summary>
        public const string UnityAdsID = "YOUR_UNITY_ADS_GAME_ID";
        /// <summary>
        /// Both ad identifiers are stored as plain strings and must be filled in before the ad
        /// services can use them.
        /// </summary>
        public const string MaioMediaID = "YOUR_MAIO_MEDIA_ID";
        /// <summary>
        /// シェアの時に行かせるURL
        /// </summary>
        public const string ShareURL = "http://share.example/app";
        /// <summary>
        /// シェアの時に出すイメージのURL
        /// </summary>
        public const string ShareImageURL = "https://share.example/status/photo/1";
    }
}
