/*
 * Saved date and time when the next interactive event is due.
 */
using System;

[Serializable]
public class InteractiveEventSaveData
{
	public DateTime nextInteractiveEventDateTime;
}
