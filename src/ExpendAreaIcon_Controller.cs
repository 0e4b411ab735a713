/*
 * Keeps one scene instance of the controller in _Instance and holds static arrays of column and
 * row button objects, three each, that deleteBtn destroys; Start must run first because it
 * allocates those arrays.
 */
using UnityEngine;

public class ExpansionBluePrint{
    public string categoryIndex;
    public string itemIndex;
    public int rows;
    public int cols;
    public int order;
}
public class ExpendAreaIcon_Controller : MonoBehaviour {

    public GameObject expendAreaBtn;
    private static int NumberIconsPerEdge = 3;

    public void Start () {

        // The count includes this object, so of two controllers the first to start destroys itself
        // at once and the other then sees only one.
        if (FindObjectsOfType(typeof(ExpendAreaIcon_Controller)).Length > 1) {
            Debug.LogWarning("More than 1 ExpendAreaIcon_Controller");
            DestroyImmediate(gameObject);
            return;
        }
        _Instance = this;

        colsBtn = new GameObject[NumberIconsPerEdge];
        rowsBtn = new GameObject[NumberIconsPerEdge]; 
    }

    private static GameObject[] colsBtn;
    private static GameObject[] rowsBtn;
    private static int cols;
    private static int rows;


    public static void createBtn() {
    }

    public static void deleteBtn() {
        for (int i = 0; i < NumberIconsPerEdge; i++) {
            if (colsBtn[i] != null) {
                Destroy(colsBtn[i]);
            }
        }
        for (int i = 0; i < NumberIconsPerEdge; i++) {
            if (rowsBtn[i] != null) {
                Destroy(rowsBtn[i]);
            }
        }
    }



    public static ExpendAreaIcon_Controller _Instance;



}
