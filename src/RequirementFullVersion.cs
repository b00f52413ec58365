/*
 * On Awake, marks the ExtendedButton on the same object as requiring the full version.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequirementFullVersion : MonoBehaviour {
    private void Awake()
    {
        ExtendedButton button = GetComponent<ExtendedButton>();
        button._requireFullVersion = true;
    }
}
