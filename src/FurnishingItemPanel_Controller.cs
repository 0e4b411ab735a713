/*
 * Switches entries of btn on or off: an off button loses its collider and is either hidden or kept
 * visible at 0.3 alpha, while an on button is shown at full alpha.
 */
using UnityEngine;

public class FurnishingItemPanel_Controller : MonoBehaviour {
    public GameObject[] btn;


    public void switchBtn(int index, bool isOn, bool hideBtnIfOff) {
        btn[index].GetComponent<Collider>().enabled = isOn;

        float alpha = 1f;
        if (!isOn) {
            if (hideBtnIfOff == true) {
                btn[index].SetActive(false);
                return;
            }
            alpha = 0.3f;
        }

        btn[index].SetActive(true);
        Material mat = btn[index].GetComponent<Renderer>().material;
        mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, alpha);
    }
    public void switchBtn(int index, bool isOn) {
        switchBtn(index, isOn, false);
    }
}
