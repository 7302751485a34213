/*
 * Keeps a float field and the transform's sibling index in step so the order can be edited or
 * animated, rounding the value and moving the transform when it differs.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class AnimateHierarchyOrder : MonoBehaviour
{
    public float siblingOrder;

    void Awake()
    {
        siblingOrder = transform.GetSiblingIndex();
    }

    void OnValidate()
    {
        siblingOrder = Mathf.Round(siblingOrder);

        if (siblingOrder != transform.GetSiblingIndex())
        {
            transform.SetSiblingIndex((int)siblingOrder);
            // Reads back the index the transform actually took.
            siblingOrder = transform.GetSiblingIndex();
        }
    }

    void OnDidApplyAnimationProperties()
    {
        OnValidate();
    }

    public void UpdateOrder(int siblingOrder)
    {
        this.siblingOrder = siblingOrder;
        OnValidate();
    }

    public void UpdateOrder()
    {
        OnValidate();
    }
}
