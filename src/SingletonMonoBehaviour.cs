using UnityEngine;

/// <summary>
/// シングルトンなMonoBehaviour。無ければ新しいオブジェクトに作る。
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    public static bool ExistsInstance
    {
        get { return instance != null; }
    }

    /// <summary>
    /// 唯一のインスタンスならtrue、二つ目なら自分を破棄してfalse
    /// </summary>
    protected bool CheckInstance()
    {
        if (instance == null)
        {
            instance = this as T;
            return true;
        }
        if (instance == this)
            return true;
        Destroy(this);
        return false;
    }

    public virtual void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
