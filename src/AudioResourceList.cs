/// <summary>
/// Sound ids; each value is an index into AudioController.SFXs.
/// </summary>
public enum AudioResourceList
{
	ClickUISnd = 0,
	NegativeUISnd = 2,
	PositiveUISnd = 5
}
