/// <summary>
/// Sound ids; each value is an index into AudioController.SFXs.
/// </summary>
public enum AudioManager
{
	VipArrive = 14
}
