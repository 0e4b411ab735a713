/// <summary>
/// Sound ids; each value is an index into AudioController.SFXs.
/// </summary>
public enum GlobalAudioElementType
{
	Click = 0,
	Employee_Select = 0,
	Employee_WakeUp = 17
}
