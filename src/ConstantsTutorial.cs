/// <summary>
/// Tutorial steps of the staff part (indexes into TutorData / TutorSaveData).
/// 7: tap the staff button, 8: hire, 9: close the book, 10-11: the first event,
/// 12: camera to the waiter, 13-14: timed hints, 15: open the book again, 16: recover, 17: close.
/// </summary>
public static class ConstantsTutorial
{
	public const int TUTOR_STAFF_TOUCH = 7;
	public const int TUTOR_STAFF_MOVE = 12;
	public const int TUTOR_STAFFBOOK_OPEN = 13;
	public const int TUTOR_STAFFBOOK_CHOOSE = 14;
	public const int TUTOR_STAFFBOOK_HIRE = 15;
}
