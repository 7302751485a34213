using UnityEngine;

/// <summary>
/// データを管理します。
/// </summary>
public static class DataManager
{
    /// <summary>
    /// Every tag lives in one Easy Save file, addressed as "SaveData?tag=&lt;tag&gt;".
    /// </summary>
    private static string fileName = "SaveData";

	/// <summary> 
	/// データを指定したタグで保存します。
	/// </summary> 
    /// <param name="tag">保存したい場所のタグ。</param>
	/// <param name="value">保存したいデータ。</param>
    public static void Save(string tag, object value)
    {
        ES2.Save<object>(value, fileName + "?tag=" + tag);
        PlayerPrefs.Save();
    }

    /// <summary>
	/// 指定したタグからデータを取得します。
    /// もしタグの指すデータが存在しない場合。defaultValueに指定した値を返却します。
	/// </summary>
	/// <typeparam name="T">データ型。</typeparam>
    /// <param name="tag">取得したいデータのタグ。</param>
    /// <param name="defaultValue">取得できなかった場合に返却される値。</param>
    public static T Load<T>(string tag, T defaultValue)
    {
        // Existence is checked first so a missing tag returns defaultValue. The single-argument
        // Load has no such check.
        if (Exists(tag))
        {
            return Load<T>(tag);
        }

        return defaultValue;
    }

    /// <summary>
	/// 指定したタグからデータを取得します。
	/// </summary>
	/// <typeparam name="T">データ型。</typeparam>
	/// <param name="tag">取得したいデータのタグ。</param>
	public static T Load<T>(string tag)
    {
        return ES2.Load<T>(fileName + "?tag=" + tag);
    }

    /// <summary>
    /// 指定したタグのデータが存在するかどうかを取得します。
    /// </summary>
    /// <returns><c>true</c>, あったら. <c>そうじゃなければ</c> だよ.</returns>
    /// <param name="tag">タグ。</param>
    public static bool Exists(string tag)
    {
        return ES2.Exists(fileName + "?tag=" + tag);
    }


    public static void Remove(string tag)
	{
        ES2.Delete(fileName + "?tag=" + tag);
        PlayerPrefs.Save();
	}
}
