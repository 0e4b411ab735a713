/// <summary>
/// Sound ids; each value is an index into AudioController.SFXs.
/// </summary>
public enum AudioType
{
	Button = 0,
	QuestComplete = 13
}
