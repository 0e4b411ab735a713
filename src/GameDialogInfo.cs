/*
 * Unity component holding the two TextMesh fields for dialog descriptions.
 */
using UnityEngine;

public class GameDialogInfo : MonoBehaviour {

    public TextMesh description1;
    public TextMesh description2;
}
