/*
 * Holds the storage tags that DataManager and LocalCacheManager use as keys, the share text and
 * store links, and paired production and debug ad ids that AdManager.getAdConst chooses between.
 * The DefaultScreenHalf tags store halved pixel sizes, and every shown reader shifts the value
 * left by one to get full pixels back. Apart from the private share template, every member is
 * static and read-only.
 */
using UnityEngine;

public static class Const
{
    /// <summary>
    /// 全体のプレイ時間の保存に使われるデータです。
    /// </summary>
    public static readonly string TotalPlayTimeTag = "TotalPlayTime";

    /// <summary>
    /// 起動回数の保存に使われるデータです。
    /// </summary>
    public static readonly string TotalPlayCountTag = "TotalPlayCount";

    /// <summary>
    /// ステージ選択画面で現在表示しているステージデータの保存に使われます。
    /// </summary>
    public static readonly string SelectStageTag = "SelectStageData";

    /// <summary>
    /// プレイヤーが解放したステージクリア時の最大値の保存に使われます。
    /// </summary>
    public static readonly string StageClearIndexTag = "StageClearIndex";

    /// <summary>
    /// ステージクリアのオーバーライドに使われるフラグです。
    /// 隠されたステージをクリアしていた時、次のステージにすすめることができるようになります。
    /// </summary>
    public static readonly string StageClearOverrideFlagTag = "StageClearOverrideFlag";

    /// <summary>
    /// ステージスキップの保存に使われます。
    /// スキップの許可は最大ステージ数となります。
    /// </summary>
    public static readonly string StageSkipIndexTag = "StageSkipIndex";

    /// <summary>
    /// ロビィ録画の有無の保存に使われます。
    /// </summary>
    public static readonly string LobiRecordingTag = "LobiRecording";

    /// <summary>
    /// 起動した時の解像度の縦幅の半分の値の保存に使われます。
    /// </summary>
    public static readonly string DefaultScreenHalfHeightTag = "DefaultScreenHalfHeight";

    /// <summary>
    /// 起動した時の解像度の横幅の半分の値の保存に使われます。
    /// </summary>
    public static readonly string DefaultScreenHalfWidthTag = "DefaultScreenHalfWidth";

    /// <summary>
    /// レビュー促進を無効にする際のバージョンの保存に使われます。
    /// </summary>
    public static readonly string ReviewDisableTag = "ReviewDisableTag";

	/// <summary>
	/// おじちゃんアプリへの促進を無効にする際のバージョンの保存に使われます。
	/// </summary>
	public static readonly string OjimonDisableTag = "OjimonDisableTag";


    /// <summary>
    /// Template for ShareText: {0} is the stage number, {1} the iOS link and {2} the Android link,
    /// each link on its own indented line.
    /// </summary>
    private static string _ShareText = "今日も女子高生は{0}本目の大根を登りきった\n    iOS {1}\n    Android {2}\n    #大根女子高生";

    /// <summary>
    /// AppStoreのURLです。
    /// </summary>
    public static readonly string ShareURLiOS = "http://apps.example/ios";

    /// <summary>
    /// Google Playのurlです。
    /// </summary>
    public static readonly string ShareURLAndroid = "http://apps.example/android";

    /// <summary>
    /// デベロッパーURLです。
    /// </summary>
    public static readonly string DeveloperURL = "market://search?q=pub:ZALRARA";

    /// <summary>
    /// レビューURLです。
    /// </summary>
    public static readonly string ReviewURL = "market://details?id=jp.zalrara.radish";

	/// <summary>
	/// おじちゃんアプリストアURLです。
	/// </summary>
	public static readonly string StoreOjichuURL = "market://details?id=com.zalrara.Ojichu";

    /// <summary>
    /// Production ad ids, returned by getAdConst when Debug.isDebugBuild is false.
    /// </summary>
    public static readonly string IMobilePublisherId = "YOUR_IMOBILE_PUBLISHER_ID";
    public static readonly string IMobileMediaId = "YOUR_IMOBILE_MEDIA_ID";
    public static readonly string IMobileSpotIdBanner = "YOUR_IMOBILE_SPOT_ID_BANNER";
    public static readonly string IMobileSpotIdRectangle = "YOUR_IMOBILE_SPOT_ID_RECTANGLE";
    public static readonly string IMobileSpotIdInterstitial = "YOUR_IMOBILE_SPOT_ID_INTERSTITIAL";
    public static readonly string IMobileSpotIdNativeAd = "YOUR_IMOBILE_SPOT_ID_NATIVE_AD";
    public static readonly string AdMobInterstitialUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

	/// <summary>
	/// Debug-build counterparts; each name is the production field's name with a DEV_ prefix.
	/// </summary>
	public static readonly string DEV_IMobilePublisherId = "YOUR_DEV_IMOBILE_PUBLISHER_ID";
    public static readonly string DEV_IMobileMediaId = "YOUR_DEV_IMOBILE_MEDIA_ID";
    public static readonly string DEV_IMobileSpotIdBanner = "YOUR_DEV_IMOBILE_SPOT_ID_BANNER";
	public static readonly string DEV_IMobileSpotIdRectangle = "YOUR_DEV_IMOBILE_SPOT_ID_RECTANGLE";
    public static readonly string DEV_IMobileSpotIdInterstitial = "YOUR_DEV_IMOBILE_SPOT_ID_INTERSTITIAL";
    public static readonly string DEV_IMobileSpotIdNativeAd = "YOUR_DEV_IMOBILE_SPOT_ID_NATIVE_AD";
    public static readonly string DEV_AdMobInterstitialUnitId = "ca-app-pub-3940256099942544/1033173712";

    /// <summary>
    /// Computed once when the class initializes, by appending an Android subfolder to
    /// Application.streamingAssetsPath.
    /// </summary>
    public static readonly string StreamingAssetsPath = Application.streamingAssetsPath + "/Android/";

    /// <summary>
    /// 共有する文章を生成します。
    /// </summary>
    /// <param name="numbering">番号。</param>
    public static string ShareText(int numbering)
    {
        // Example: ShareText(12) puts 12 in the first line, followed by the iOS and then the
        // Android link on the next two lines.
        return string.Format(_ShareText, numbering, ShareURLiOS, ShareURLAndroid);
    }
}
