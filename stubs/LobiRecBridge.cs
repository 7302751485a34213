// Stand-in for the Lobi Rec video-recording plug-in (Kayac.Lobi.SDK.LobiRecBridge): recording is
// supported, capturing is a flag, and the post dialog and video list print what they would show.
namespace Kayac.Lobi.SDK
{
    public static class LobiRecBridge
    {
        static bool capturing;
        static int capturePerFrame = 1;

        public static bool IsSupported() { return true; }

        public static bool IsCapturing() { return capturing; }

        public static void StartCapturing() { capturing = true; }

        public static void StopCapturing() { capturing = false; }

        public static void SetCapturePerFrame(int frames) { capturePerFrame = frames; }

        public static void PresentLobiPost(string title, string description, int score, string category)
        {
            UnityEngine.Engine.Print("lobi: post video: title \"" + title + "\", description \"" + description
                + "\", score " + score + ", category \"" + category + "\"");
        }

        public static void PresentLobiPlay()
        {
            UnityEngine.Engine.Print("lobi: video list");
        }

        public static void PresentLobiPlay(string user, string category, bool option, string extra)
        {
            UnityEngine.Engine.Print("lobi: video list, category \"" + category + "\"");
        }
    }
}
