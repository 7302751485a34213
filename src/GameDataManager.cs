/*
 * Gives static access to the stage asset, which is loaded from Resources on first use and then
 * cached. It also provides helpers that pick stages from that asset and a launch counter kept in
 * DataManager.
 */
using System.Linq;
using UnityEngine;

public static class GameDataManager
{
    private static GameData gameDataCache;

	public static GameData GameData
    {
        get
        {
            return gameDataCache ?? (gameDataCache = LoadGameData());
        }
    }

	/// <summary>
    /// 一番最初に見るべきだと思われるステージデータを取得します。
	/// </summary>
	/// <returns>一番最初に見るべきだと思われるステージデータ。</returns>
	public static StageData FirstViewStageData()
	{
        // Returns the first NonCleared stage in array order, or the last stage when none is left.
        // Example: states ClearedOrViewed, NonCleared, NonCleared return the second stage.
        return GameData.stages.ToList().Find(stage => stage.StageState == StageState.NonCleared) ?? GameData.stages.Last();
    }

	private static GameData LoadGameData()
    {
        return Resources.Load<GameData>("GameDatas/DevelopmentGameData");
    }

    /// <summary>
    /// 最終ステージデータを返却します・
    /// </summary>
    public static StageData LastStage()
    {
        return GameData.stages.Last();
    }

	/// <summary>
	/// ゲーム起動回数を取得します。
	/// </summary>
	public static int TotalPlayCount
	{
		get
		{
			// Defaults to 0 when no count has been saved.
			return DataManager.Load(Const.TotalPlayCountTag, 0);
		}
	}

	/// <summary>
	/// ゲーム起動回数をインクリメントします。
	/// </summary>
	public static void AddPlayCount()
	{
		// Reads and then writes back one more, e.g. a stored 4 becomes 5.
		DataManager.Save(Const.TotalPlayCountTag, TotalPlayCount + 1);
    }
}
