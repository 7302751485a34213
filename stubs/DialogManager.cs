// Stand-in for the native dialog plug-in (DialogManager): prints the dialog it shows and keeps
// its callback until the player's "answer yes|no" calls Answer.
public class DialogManager
{
    public static DialogManager Instance { get; } = new DialogManager();

    string yesLabel = "Yes", noLabel = "No";
    System.Action<bool> pending;

    public void SetLabel(string yes, string no, string close)
    {
        yesLabel = yes;
        noLabel = no;
    }

    public void ShowSelectDialog(string title, string message, System.Action<bool> callback)
    {
        pending = callback;
        UnityEngine.Engine.Print("dialog: " + title + ": " + message + " [" + yesLabel + " / " + noLabel + "]");
    }

    public void Answer(bool yes)
    {
        var callback = pending;
        pending = null;
        if (callback != null) callback(yes);
    }
}
