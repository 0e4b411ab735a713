/*
 * Editor-only helper, run from the component's context menu, that instantiates up to three prop
 * prefabs under scene objects found by name. Each copy is placed at its parent's origin and turned
 * 90° about X. A prop is skipped when its prefab is unassigned or its named parent is absent from
 * the scene.
 */
using UnityEngine;

public class PropAttacher : MonoBehaviour {

    public Transform prefab_customerProp, prefab_petProp, prefab_petTail;

    [ContextMenu("Attach Props")]
    private void attachProps() {
        GameObject dummy;
        
        if (prefab_customerProp) {
            dummy = GameObject.Find("Dummy_customer_props");
            if (dummy) {
                Transform t = Instantiate(prefab_customerProp) as Transform;
                t.parent = dummy.transform;
                t.localPosition = Vector3.zero;
                t.localEulerAngles = new Vector3(90, 0, 0);
            }
        }

        if (prefab_petProp) {
            dummy = GameObject.Find("Dummy_pet_ear");
            if (dummy) {
                Transform t = Instantiate(prefab_petProp) as Transform;
                t.parent = dummy.transform;
                t.localPosition = Vector3.zero;
                t.localEulerAngles = new Vector3(90, 0, 0);
            }
        }

        if (prefab_petTail) {
            dummy = GameObject.Find("Dummy_pet_tail");
            if (dummy) {
                Transform t = Instantiate(prefab_petTail) as Transform;
                t.parent = dummy.transform;
                t.localPosition = Vector3.zero;
                t.localEulerAngles = new Vector3(90, 0, 0);
            }
        }

        
    }
}
