/*
 * Saved tutorial state, holding only whether it is finished.
 */
using UnityEngine;

public class TutorSaveData
{
    public bool isFinished;
}
