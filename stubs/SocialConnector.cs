// Stand-in for the SocialConnector plug-in (the phone's share sheet): prints what it would share.
public static class SocialConnector
{
    public static void Share(string text, string url, string imagePath)
    {
        UnityEngine.Engine.Print("share: \"" + text + "\"" + (url != null ? " url " + url : "") + " image " + imagePath);
    }
}
