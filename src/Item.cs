/*
 * Base for pickups that hand a status ailment to the girl. On Start the item moves itself -7 on Z,
 * gives copies of matching materials its own texture and, for a level above 0, attaches a level
 * indicator. When an object whose name contains "Girl" enters the trigger, it disables its
 * collider, plays the pop sound and animation and destroys itself once the animation completes. It
 * then finds the scene object named after T, copies effectHeight onto it and calls Invocation.
 * Each subclass copies its settings there and calls Begin, which reads effectHeight, so that copy
 * must come first.
 */
using UnityEngine;

/// <summary>
/// プレイヤーに影響するアイテムの基底
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class Item<T> : MonoBehaviour where T : StatusAilment
{
    /// <summary>
    /// 差し替えるテクスチャ
    /// </summary>
    public Texture2D texture;
    /// <summary>
    /// 強度
    /// </summary>
    [Range(0, 3)]
    public int level = 0;

    /// <summary>
    /// 強度を視覚的に示すスプライト
    /// </summary>
    ItemLevel itemlevel;

    /// <summary>
    /// Only SpriteStudio materials whose names contain this text get the replacement texture.
    /// </summary>
    public string materialName = "trap_dark";

    /// <summary>
    /// 効果持続距離
    /// </summary>
    [Header("効果持続距離")]
    public float effectHeight = 10.0f;

    void Start()
    {
        transform.AddPositionZ(-7.0f);
        transform.FindChildrensComponent<Script_SpriteStudio_Root>(pr =>
        {
            var len = pr.TableMaterial.Length;
            for (var i = 0; i < len; ++i)
            {
                if (pr.TableMaterial[i].name.Contains(materialName))
                {
                    // Copying the material keeps the texture swap on this item instead of changing
                    // the shared material that other instances use.
                    var m = new Material(pr.TableMaterial[i]);
                    m.mainTexture = texture;
                    pr.TableMaterial[i] = m;
                }
            }
        });
        if (0 < level)
        {
            itemlevel = Instantiate(RadishManager.Instance.itemLevelPrefab);
            itemlevel.Initialize(level);
            // The prefab's world position is reused as the local offset after parenting, so a
            // prefab placed at (0, 1, 0) ends up one unit above the item.
            var itemlevelPosition = itemlevel.transform.position;
            itemlevel.transform.parent = transform;
            itemlevel.transform.localPosition = itemlevelPosition;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!collider.name.Contains("Girl"))
            return;

        // Turning off the collider stops a second pickup while the pop animation is still playing.
        GetComponent<Collider>().enabled = false;
        if (itemlevel)
            itemlevel.gameObject.SetActive(false);
        transform.FindChildrensComponent<Script_SpriteStudio_Root>(animation =>
        {
            SoundManager.Instance.PlaySE("Sounds/SE/se_ojyamaGet");
            animation.AnimationPlay("pop", 1, () =>
                {
                    Destroy(gameObject);
                });
        });

        // 状態異常を引き受ける
        var statusAilment = GameObject.Find(typeof(T).Name).transform;
        statusAilment.FindComponent<T>(t =>
        {
            t.effectHeight = effectHeight;
            Invocation(t);
        });
    }

    protected abstract void Invocation(T target);
}

/// <summary>
/// アイテム：方向
/// </summary>
public class ItemBadWithDirections : Item<BadWithDirections>
{
    /// <summary>
    /// 回転角度
    /// </summary>
    [Header("回転角度")]
    public float rotateAngle = 30.0f;

    protected override void Invocation(BadWithDirections target)
    {
        target.rotateAngle = rotateAngle;
        target.Begin();

    }
}

/// <summary>
/// アイテム：混乱
/// </summary>
public class ItemConfusion : Item<Confusion>
{
    /// <summary>
    /// 歪みの強度
    /// </summary>
    [Header("歪みの強度")]
    public float distortion = 30.0f;

    /// <summary>
    /// 歪みの強度
    /// </summary>
    [Header("歪みの強度")]
    public float length = 0.5f;

    protected override void Invocation(Confusion target)
    {
        target.distortion = distortion;
        target.length = length;
        target.Begin();

    }
}

/// <summary>
/// アイテム：暗闇
/// </summary>
public class ItemDarkness : Item<Darkness>
{
    /// <summary>
    /// Forwards the item's level, the same value that drives the indicator shown on Start.
    /// </summary>
    protected override void Invocation(Darkness target)
    {
        target.level = level;
        target.Begin();

    }
}

/// <summary>
/// 追加効果アイテム;重さ
/// </summary>
public class ItemFat : Item<Overweight>
{
    /// <summary>
    /// しがみつき時間
    /// </summary>
    [Header("しがみつき時間")]
    public float withstandTime = 0.0f;

    /// <summary>
    /// 重力加速度
    /// </summary>
    [Header("重力加速度")]
    public float gravity = Physics.gravity.y * 0.5f;

    /// <summary>
    /// 一度に登る力
    /// </summary>
    [Header("一度に登る力")]
    public float power = 10.0f;

    /// <summary>
    /// 疲労中の一度に登る力
    /// </summary>
    [Header("疲労中の一度に登る力")]
    public float fatiguePower = 4.0f;

    /// <summary>
    /// 疲労中のしがみつき時間
    /// </summary>
    [Header("疲労中のしがみつき時間")]
    public float fatigueWithstandTime = 0.5f;

    /// <summary>
    /// Sets all five climbing values that Overweight writes onto the girl, then starts it.
    /// </summary>
    protected override void Invocation(Overweight target)
    {
        target.gravity = gravity;
        target.power = power;
        target.withstandTime = withstandTime;
        target.fatiguePower = fatiguePower;
        target.fatigueWithstandTime = fatigueWithstandTime;
        target.Begin();
    }
}

public class ItemSlip : Item<Slip>
{
    /// <summary>
    /// しがみつき時間
    /// </summary>
    [Header("しがみつき時間")]
    public float withstandTime = 0.0f;

    /// <summary>
    /// 重力加速度
    /// </summary>
    [Header("重力加速度")]
    public float gravity = Physics.gravity.y * 0.5f;

    /// <summary>
    /// 一度に登る力
    /// </summary>
    [Header("一度に登る力")]
    public float power = 10.0f;

    /// <summary>
    /// Copies only gravity, power and withstandTime, so the Slip component keeps its own fatigue
    /// values.
    /// </summary>
    protected override void Invocation(Slip target)
    {
        target.gravity = gravity;
        target.power = power;
        target.withstandTime = withstandTime;
        target.Begin();
    }
}

/// <summary>
/// アイテム：波
/// </summary>
public class ItemWave : Item<Wave>
{
    /// <summary>
    /// 波の幅
    /// </summary>
    [Header("波の幅")]
    public float length = 10.0f;

    protected override void Invocation(Wave target)
    {
        target.length = length;
        target.Begin();

    }
}
