using UnityEngine;

/// <summary>
/// 少女のアニメーション
/// </summary>
public class GirlAnimation : MonoBehaviour
{
    public Animator animator;
    public GameObject sunglasses;

    /// <summary>
    /// 太った状態
    /// </summary>
    public bool Fat
    {
        get { return animator.GetBool("Fat"); }
        set { animator.SetBool("Fat", value); }
    }

    public void LandAnimation()
    {
        animator.SetTrigger("Land");
    }

    public void AddSunglasses()
    {
        sunglasses.SetActive(true);
    }

    public void RemoveSunglasses()
    {
        sunglasses.SetActive(false);
    }
}
