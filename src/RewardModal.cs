/*
 * Shows a reward's gold, the experience gained and, when the reward has one, its artifact in the
 * slot area.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardModal : ModalWindow
{
   //--------------------------------------------------------------------------------
   public Text _gold;
   public Text _experience;
   public Transform _slots;

   //--------------------------------------------------------------------------------
   public static ModalWindow Create(Reward reward, int experience)
   {
      RewardModal window = CreateModal<RewardModal>("rewardModalPrefab");

      window._gold.text = reward.GetGold().ToString();
      window._experience.text = experience.ToString();
      // Hides the experience label's parent row when experience is zero, instead of showing 0.
      window._experience.transform.parent.gameObject.SetActive(experience != 0);

      // Add artifact
      Artifact artifact = reward.GetArtifact();

      if (artifact != null)
      {
         Modal.ArtifactItem.Create(window._slots, artifact, 0, null);
      }

      return window;
   }
}
