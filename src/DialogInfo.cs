/// <summary>
/// Serializable holder for two dialog texts and yes/no callback delegates.
/// </summary>
[System.Serializable]
public class DialogInfo
{
    public string descirption1;
    public string descirption2;
    public EmptyDelegate yesAction;
    public EmptyDelegate noAction;

    public delegate void EmptyDelegate();
}
