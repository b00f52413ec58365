/*
 * Confirmation modal with a custom answer label. Every Close runs the no callback, so OnYes runs
 * the yes callback and clears the no callback first, which keeps yes and no exclusive.
 */
using UnityEngine;
using UnityEngine.UI;

public class YesNoWindow : ModalWindow {
    public Text _answer;
    private GameUIController.EventHandler _onYesCallback;
    private GameUIController.EventHandler _onNoCallback;

    public static YesNoWindow Create(string text, GameUIController.EventHandler onYesCallback, GameUIController.EventHandler onNoCallback, string answer = "Okay")
    {
        YesNoWindow modal = UnityHelper.CreatePrefab("gui/modals/yesNoWindowPrefab", null).GetComponent<YesNoWindow>();
        modal._mainText.text = text;
        modal._answer.text = answer;
        modal._onYesCallback = onYesCallback;
        modal._onNoCallback = onNoCallback;
        return modal;
    }

    public void OnYes()
    {
        if (_onYesCallback != null) {
            _onYesCallback();
        }
        // Without this clearing, Close would also run the no callback after a yes.
        _onNoCallback = null;

        Close();
    }

    public void OnNo()
    {
        Close();
    }

    public override void Close()
    {
        if (_onNoCallback != null) {
            _onNoCallback();
        }

        base.Close();
    }
}
