/*
 * Trigger volume that applies an effect to a Girl on entry and removes it on exit; subclasses
 * override Begin and End. The enable flag ignores further entries until an exit resets it.
 */
using UnityEngine;

public abstract class StatusAilmentBlock : MonoBehaviour {

    bool enable = false;

    private void OnTriggerEnter(Collider collider) {

        // 異常状態が２重に登録されないようにする
        if (enable) { return; }
        enable = true;

        // 異常状態の登録
        collider.transform.FindComponent<Girl>(Begin);
    }

    private void OnTriggerExit(Collider collider) {

        // この異常状態が解除されたので、もう一度登録されるようにする
        enable = false;

        // 異常状態の解除
        collider.transform.FindComponent<Girl>(End);
    }

    protected virtual void Begin(Girl girl) { }
    protected virtual void End(Girl girl) { }
}
