/*
 * When step 10 is reached and the current screen object is tagged "LobbyScreen", this branch
 * builds a two-step pack that highlights the token store's menu button and then its equip button.
 * It starts that pack at index 0 and returns true. Any other step or screen returns false.
 */
using UnityEngine;

namespace TurboSquad
{
    public class TokenChestBranch : ITutorialBranch
    {
        GameObject screenObj;
        public bool BranchProcess(int step)
        {
            screenObj = UIController.Instance.GetCurrentScreenObj();
            if(step == 10 && screenObj.tag == "LobbyScreen")
            {
                TutorialStepBase[] steps = new TutorialStepBase[]
                {
                    new TutorialButton(UIController.Instance.LobbyManager.GetMenuBtn(LobbyPopup.Type.TokenStore)),
                    new TutorialButton(UIController.Instance.LobbyManager.GetEquipBtn(LobbyPopup.Type.TokenStore))
                };
                TutorialPack pack = new TutorialPack(TutorialChapter.TokenChest.ToString(), steps);
                TutorialController.Instance.SetupTutorial(pack, 0);
                return true;
            }
            return false;
        }

    }
}
