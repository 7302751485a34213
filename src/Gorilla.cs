using UnityEngine;

/// <summary>
/// ライバルのゴリラ。登っている間は上へ進む。
/// </summary>
public class Gorilla : MonoBehaviour
{
    public Animator animator;
    /// <summary>
    /// 速度レベル1～3の登る速さ
    /// </summary>
    public float[] speeds = { 1.5f, 2.0f, 2.5f };

    float speed;
    bool climbing;

    public void Initialize(int speedLevel)
    {
        speed = speeds[speedLevel - 1];
    }

    public void ClimbAnim(bool climb)
    {
        climbing = climb;
        animator.SetBool("Climb", climb);
    }

    void Update()
    {
        if (climbing)
            transform.AddPositionY(speed * Time.deltaTime);
    }
}
