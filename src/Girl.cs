using System.Collections;
using UnityEngine;

/// <summary>
/// 大根を登る少女。タップで登り、開始位置より上に出た分は大根をスクロールさせる。
/// </summary>
public class Girl : MonoBehaviour
{
    /// <summary>
    /// 重力加速度
    /// </summary>
    public float gravity = Physics.gravity.y * 0.5f;

    /// <summary>
    /// 一度に登る力
    /// </summary>
    public float power = 10f;

    /// <summary>
    /// しがみつき時間
    /// </summary>
    public float withstandTime = 1f;

    /// <summary>
    /// 疲労中の一度に登る力
    /// </summary>
    public float fatiguePower = 6f;

    /// <summary>
    /// 疲労中のしがみつき時間
    /// </summary>
    public float fatigueWithstandTime = 0.5f;

    public GirlAnimation girlAnimation;

    public GirlAnimation GirlAnimation
    {
        get { return girlAnimation; }
    }

    public GirlState GirlState
    {
        get { return girlState; }
    }

    /// <summary>
    /// 登った高さ（大根のスクロール量＋現在位置）
    /// </summary>
    public float ClimbHeight
    {
        // E.g. a scroll of 25 with the girl at y = -3 gives 22.
        get { return RadishManager.Instance.TotalScrollHeight + transform.position.y; }
    }

    GirlState girlState;
    float startY;
    // 上向きの速さ
    float speed;
    int climbCount;
    // 滑り落ちている間は疲労
    bool fatigued;
    // 今回のしがみつき時間と、しがみついた経過時間
    float withstand;
    float clingTime;

    System.Func<float, int, float> getPowerFunc;

    void Awake()
    {
        startY = transform.position.y;
        withstand = withstandTime;
        ResetGetPowerFunc();
    }

    void Update()
    {
        var dt = Time.deltaTime;
        // Checked before the game-state test, so a dead girl keeps falling whatever the state.
        if (girlState == GirlState.Dead)
        {
            // 落下し続ける（スクロールしない）
            speed += gravity * dt;
            transform.AddPositionY(speed * dt);
            return;
        }
        // Outside Main, speed and cling time freeze where they are.
        if (girlState != GirlState.Climbing || GameManager.Instance.GameState != GameState.Main)
            return;

        if (0 < speed)
        {
            Rise(speed * dt);
            // Clamped at 0, so the frames after a climb go to clinging, and sliding starts from
            // rest.
            speed = Mathf.Max(0, speed + gravity * dt);
        }
        else if (!fatigued && clingTime < withstand)
        {
            // しがみつき
            clingTime += dt;
        }
        else
        {
            // 滑り落ちる
            fatigued = true;
            // fatigued stays true until the next Climb, and the slide speed keeps growing.
            speed += gravity * dt;
            transform.AddPositionY(speed * dt);
        }
    }

    /// <summary>
    /// 開始位置より上に出た分は大根をスクロールさせる。大根が止まったら（ゴール）自分で登る。
    /// </summary>
    void Rise(float height)
    {
        transform.AddPositionY(height);
        var excess = transform.position.y - startY;
        if (excess <= 0)
            return;
        var before = RadishManager.Instance.TotalScrollHeight;
        RadishManager.Instance.Scroll(excess);
        // Any change means the radish took the excess, so she returns to startY. If the radish no
        // longer moves, she keeps her own height.
        if (RadishManager.Instance.TotalScrollHeight != before)
            transform.SetPositionY(startY);
    }

    /// <summary>
    /// 一回登る。疲労中の登りの後は疲労中のしがみつき時間になる。
    /// </summary>
    public void Climb()
    {
        if (girlState != GirlState.Climbing)
            return;
        ++climbCount;
        // Reads fatigued before it is cleared below. The count passed starts at 1 on the first
        // climb, and the default function ignores it.
        speed = getPowerFunc(fatigued ? fatiguePower : power, climbCount);
        // A climb made while fatigued gives the shorter fatigued cling time.
        withstand = fatigued ? fatigueWithstandTime : withstandTime;
        fatigued = false;
        clingTime = 0;
    }

    public void ChangeGetPowerFunc(System.Func<float, int, float> func)
    {
        getPowerFunc = func;
    }

    public void ResetGetPowerFunc()
    {
        getPowerFunc = (p, count) => p;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (girlState != GirlState.Climbing)
            return;
        var isGorilla = collider.GetComponent<Gorilla>() != null;
        // Only the gorilla, roots and sparrows stop her; other triggers are ignored here.
        if (!isGorilla && collider.GetComponent<FibrousRootParent>() == null && collider.GetComponent<Sparrow>() == null)
            return;

        if (GameManager.Instance.IsContinuePossible())
        {
            // Stopped ignores further triggers, taps and Update until Continue.
            girlState = GirlState.Stopped;
            speed = 0;
            GameManager.Instance.OpenContinue(isGorilla);
        }
        else
        {
            ObstacleDead(isGorilla);
        }
    }

    /// <summary>
    /// 障害物で落ちる
    /// </summary>
    public void ObstacleDead(bool isGorilla)
    {
        // Set before notifying the manager, so Update starts the fall from zero speed.
        girlState = GirlState.Dead;
        speed = 0;
        // 失敗演出(FailedEnding)の後に結果(FailedResult)にする
        GameManager.Instance.GirlDead();
        GameManager.Instance.FailedObstacle(isGorilla);
    }

    public void FallFailed()
    {
        // Keeps the current speed, so the fall goes on from there.
        girlState = GirlState.Dead;
    }

    /// <summary>
    /// 開始位置に戻って着地し、少し後にcallback
    /// </summary>
    public void Continue(System.Action callback)
    {
        // Resets every climbing field to its starting value, as if freshly begun.
        transform.SetPositionY(startY);
        speed = 0;
        fatigued = false;
        withstand = withstandTime;
        clingTime = 0;
        girlState = GirlState.Climbing;
        girlAnimation.LandAnimation();
        StartCoroutine(Wait(0.5f, callback));
    }

    IEnumerator Wait(float seconds, System.Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>
    /// 大根の頂上へ1秒かけて移動し、callback
    /// </summary>
    public void Goal(System.Action callback)
    {
        // Goal state stops Update, Climb and the obstacle triggers from acting.
        girlState = GirlState.Goal;
        StartCoroutine(MoveToTop(callback));
    }

    IEnumerator MoveToTop(System.Action callback)
    {
        var from = transform.position;
        var top = RadishManager.Instance.RadishTopPosition;
        // Keeps her own z, so only x and y move.
        var to = new Vector3(top.x, top.y, from.z);
        var t = 0f;
        while (t < 1f)
        {
            // t advances in seconds, so the move takes one second and ends exactly on the top.
            t = Mathf.Min(1f, t + Time.deltaTime);
            transform.position = Vector3.Lerp(from, to, t);
            yield return null;
        }
        callback();
    }
}
