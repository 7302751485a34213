/*
 * Plays a named animation with a play count of 1 on the required Script_SpriteStudio_Root
 * component, which is cached in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Script_SpriteStudio_Root))]
public class SpriteStudioPlayer : MonoBehaviour
{
    private Script_SpriteStudio_Root animationObject;

    private void Awake()
    {
        animationObject = GetComponent<Script_SpriteStudio_Root>();
    }
    
    // SSでの作業に合わせて、ループは１のみ。
	public void AnimationPlay(string animationName)
    {
        animationObject.AnimationPlay(animationName, 1);
    }
}
