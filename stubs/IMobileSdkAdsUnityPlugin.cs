// Stand-in for the i-mobile ads plug-in (IMobileSdkAdsUnityPlugin, IMobileNativeAdObject):
// banner, rectangle and interstitial ads that print what they show; ad views get ids from 1 up.
using System.Collections.Generic;

public class IMobileNativeAdObject { }

public static class IMobileSdkAdsUnityPlugin
{
    public enum AdType { AdTypeSmall, AdTypeRectangle }
    public enum AdAlignPosition { AdAlignPositionCenter }
    public enum AdValignPosition { AdValignPositionBottom }

    static readonly Dictionary<int, string> views = new Dictionary<int, string>();
    static int lastViewId;

    public static void registerFullScreen(string publisherId, string mediaId, string spotId) { }

    public static void registerInline(string publisherId, string mediaId, string spotId) { }

    public static void start(string spotId) { }

    public static void show(string spotId)
    {
        UnityEngine.Engine.Print("ad: interstitial shown (i-mobile " + spotId + ")");
    }

    public static int show(string spotId, AdType type, AdAlignPosition align, AdValignPosition valign, bool visible)
    {
        int id = NewView(type);
        UnityEngine.Engine.Print("ad: " + views[id] + (visible ? " shown" : " created hidden") + " (" + align + ", " + valign + ")");
        return id;
    }

    public static int show(string spotId, AdType type, int left, int top)
    {
        int id = NewView(type);
        UnityEngine.Engine.Print("ad: " + views[id] + " shown at (" + left + ", " + top + ")");
        return id;
    }

    public static void setVisibility(int viewId, bool visible)
    {
        string kind;
        if (views.TryGetValue(viewId, out kind))
            UnityEngine.Engine.Print("ad: " + kind + (visible ? " shown" : " hidden"));
    }

    public static float getImobileScreenWidth(int width) { return width; }

    public static float getImobileScreenHeight(int height) { return height; }

    public static void getNativeAdData(string spotId, System.Action<IMobileNativeAdObject[]> callback)
    {
        callback(new IMobileNativeAdObject[0]);
    }

    static int NewView(AdType type)
    {
        views[++lastViewId] = type == AdType.AdTypeRectangle ? "rectangle" : "banner";
        return lastViewId;
    }
}
