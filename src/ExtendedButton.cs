using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that can be reserved for the full version; in the demo such a button stays closed.
/// </summary>
public class ExtendedButton : Button
{
    public bool _requireFullVersion;

    private void LateUpdate()
    {
        // Checked every frame, since other scripts may open the button at any time.
        if (_requireFullVersion && GameConfiguration._gameVersion != GameVersion.Full)
        {
            interactable = false;
        }
    }
}
