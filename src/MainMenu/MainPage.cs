/*
 * Main crossroads page that also shows the player profile name and lets it be edited through a
 * profile window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MainMenu
{
    public class MainPage : CrossroadsPage
    {
        public Text _profileName;

        void Start()
        {
            // With no stored profile the editor opens at once, and the label is refreshed again
            // when the window calls SetPlayerName.
            if (GameConfiguration.playerProfile == string.Empty)
            {
                OnEditProfile();
            }
            _profileName.text = GameConfiguration.playerProfile;
        }

        public void OnEditProfile()
        {
            Modals.Open(ProfileWindow.Create(GameConfiguration.playerProfile, SetPlayerName));
        }

        public void SetPlayerName(string playerName)
        {
            GameConfiguration.SetPlayerProfile(playerName);
            _profileName.text = GameConfiguration.playerProfile;
        }      
    }
}
