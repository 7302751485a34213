/*
 * Sends Unity Analytics custom events for startup, stage entry and exit, the review prompt, store
 * links and sharing. Every method reuses one static dictionary: it clears it, adds that event's
 * parameters, and passes it to Analytics.CustomEvent. Clearing first keeps Add from meeting a key
 * left over from the previous event, because Add throws on duplicates. Stage events identify the
 * stage by StageData.StageNumberingAnalytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class AnalyticsManager
{
    /// <summary>
    /// Shared by every method; its contents belong to one event only between that method's Clear
    /// and its CustomEvent call.
    /// </summary>
    private static Dictionary<string, object> analysisParametersDic = new Dictionary<string, object>();

	// 初期化時
	public static void Initialize()
    {
		analysisParametersDic.Clear();
        analysisParametersDic.Add("Version", string.Format("Ver {0}", Application.version));
		// Genuine is sent as the bool itself, together with whether this platform can perform the
		// genuine check.
		analysisParametersDic.Add("Genuine", Application.genuine);
		analysisParametersDic.Add("GenuineCheckAvailable", Application.genuineCheckAvailable);

        Analytics.CustomEvent("Initialize", analysisParametersDic);
	}

    // ステージに入った時
    public static void StageBegin(StageData stageData)
    {
        analysisParametersDic.Clear();
        analysisParametersDic.Add("StageName", stageData.StageNumberingAnalytics);

        Analytics.CustomEvent("StageBegin", analysisParametersDic);
    }

    // ステージから出た時
    public static void StageEnd(StageData stageData, StageEndState state)
    {
        analysisParametersDic.Clear();
        analysisParametersDic.Add("StageName", stageData.StageNumberingAnalytics);
        // The end state is sent as its enum member name rather than its number.
        analysisParametersDic.Add("State", state.ToString());

        Analytics.CustomEvent("StageEnd", analysisParametersDic);
    }

    public static void Review(StageData stageData, bool transition)
    {
        analysisParametersDic.Clear();
        analysisParametersDic.Add("StageName", stageData.StageNumberingAnalytics);
        // Transition carries the caller's flag; ReviewDialogManager passes true only when it opens
        // the review page.
        analysisParametersDic.Add("Transition", transition);

        Analytics.CustomEvent("Review", analysisParametersDic);
    }
    
	public static void DeveloperStore(StageData stageData)
	{
		analysisParametersDic.Clear();
		analysisParametersDic.Add("StageName", stageData.StageNumberingAnalytics);

		Analytics.CustomEvent("DeveloperStore", analysisParametersDic);
	}
    
	public static void AppliStore(string appliName, bool transition)
	{
		analysisParametersDic.Clear();
		// Store events for other apps are keyed by the app name passed in, not by the stage.
		analysisParametersDic.Add("AppliName", appliName);
        analysisParametersDic.Add("Transition", transition);

		Analytics.CustomEvent("AppliStore", analysisParametersDic);
	}
    
    public static void Share(StageData stageData)
    {
        analysisParametersDic.Clear();
        analysisParametersDic.Add("StageName", stageData.StageNumberingAnalytics);

        Analytics.CustomEvent("Share", analysisParametersDic);
    }
}
