// Stand-in for the SpriteStudio animation plug-in (Script_SpriteStudio_Root): animations are
// named in animationNames; AnimationPlay(index, times) plays one for times plays of 1 second of
// scaled time each (-1 loops forever), then calls FunctionPlayEnd(this, gameObject) if set.
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour
{
    public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root root, GameObject control);

    public Material[] TableMaterial = new Material[0];
    public string[] animationNames = new string[0];
    public FunctionCallBackPlayEnd FunctionPlayEnd;

    int playingIndex = -1;
    int timesLeft;
    float playTime;

    public int IndexGetAnimation(string name)
    {
        return System.Array.IndexOf(animationNames, name);
    }

    public bool AnimationPlay(int index, int times)
    {
        if (index < 0 || index >= animationNames.Length) return false;
        playingIndex = index;
        timesLeft = times;
        playTime = 0f;
        return true;
    }

    void Update()
    {
        if (playingIndex < 0) return;
        playTime += Time.deltaTime;
        if (playTime < 1f - 0.0001f) return;
        playTime -= 1f;
        if (timesLeft <= 0 || --timesLeft > 0) return;
        playingIndex = -1;
        if (FunctionPlayEnd != null) FunctionPlayEnd(this, gameObject);
    }
}
