/*
 * Builds the text window announcing the current player's turn and the day number, and adds the
 * optional callback to the window's callback list. The window can be dismissed through Break only
 * in singleplayer games.
 */
using UnityEngine;

public class NewTurnWindow : TextWindow
{
   //--------------------------------------------------------------------------------
   public static NewTurnWindow Create(WorldUIController ui, CallbackWindow.Callback callback = null)
   {
      NewTurnWindow newWindow = UnityHelper.CreatePrefab("gui/modals/newTurnWindowPrefab", null).GetComponent<NewTurnWindow>();
      newWindow._mainText.text = ui.CurrentPlayer().name
                              + "的回合. 天数 "
                              + ui.GetRound().ToString()
                              + ".";

      newWindow._callback.Add(callback);
      newWindow._breakable = GameConfiguration._gameType == GameType.Singleplayer;

      return newWindow;
   }


}
