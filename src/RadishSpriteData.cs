using UnityEngine;

/// <summary>
/// Sprite set for one radish type; the four stage sprites split the radish into root, body, head
/// and leaf, and typename is appended to the stage size text.
/// </summary>
[CreateAssetMenu(fileName = "RadishSpriteData", menuName = "ScriptableObjects/RadishSpriteData", order = 1)]
public class RadishSpriteData : ScriptableObject {
	/// <summary>
	/// 大根の種類
	/// </summary>
	public RadishType radishType;

	/// <summary>
	/// 大根の総称
	/// </summary>
	public string typename = "大根";

	/// <summary>
	/// 大根の根の部分
	/// </summary>
	public Sprite stageRadishRoot;

	/// <summary>
	/// 大根の茎の部分
	/// </summary>
	public Sprite stageRadishBody;

	/// <summary>
	/// 大根の頭の部分
	/// </summary>
	public Sprite stageRadishHead;

	/// <summary>
	/// 大根の葉の部分
	/// </summary>
	public Sprite stageRadishLeaf;

	/// <summary>
	/// 大根の根が落ちていく際にだけ再生される専用のアニメーション名のSuffix
	/// </summary>
	public string fibrousRootAnimationNameSuffix;
}
