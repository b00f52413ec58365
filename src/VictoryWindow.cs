/*
 * Victory modal. Create addresses the winner differently for singleplayer and for other game
 * types, then registers the callback. Open also adds a blur effect to the camera when a camera
 * controller exists and stores it in _blurEffect.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryWindow : CallbackWindow {
    public static VictoryWindow Create(PlayerController player, Callback callback = null)
    {
        VictoryWindow modal = UnityHelper.CreatePrefab("gui/modals/victoryWindowPrefab", null).GetComponent<VictoryWindow>();
        if (GameConfiguration._gameType == GameType.Singleplayer) {
            modal._mainText.text = "Congratulation " + player.GetName() + ",\n you won the game.";
        } else {
            modal._mainText.text = "Congratulation,\n" + player.GetName() + " won the game.";
        }
        modal._callback.Add(callback);
        return modal;
    }

    public override void Open()
    {
        base.Open();

        CameraController cameraController = CameraController.GetCamera();
        _blurEffect = cameraController
            ? cameraController.AddEffect<PostFX.BlurEffect>()
            : null;
    }
}
