/*
 * Adds name-based playback to Script_SpriteStudio_Root. The name is looked up as an index and
 * played, and the end callback is replaced with one that runs the given action and returns true.
 * Each call replaces the previous callback.
 */
using UnityEngine;
using System;

static class SpriteStudioPartsRootExtensions{
	public static void AnimationPlay(this Script_SpriteStudio_Root partsRoot, string animationName, int timesPlay = -1)
	{
		partsRoot.AnimationPlay(animationName, timesPlay, ()=>{});
	}
	
	public static void AnimationPlay(this Script_SpriteStudio_Root partsRoot, string animationName, int timesPlay, Action callback)
	{
		partsRoot.AnimationPlay(partsRoot.IndexGetAnimation(animationName), timesPlay);
		partsRoot.FunctionPlayEnd = (Script_SpriteStudio_Root root, GameObject control)=>{
			callback();
			return true;
		};
	}
}
