/*
 * Shows a yes/no confirmation for quitting or restarting from pause. OpenPopUp records the mode,
 * turns on the blocker, opens the popup and sets its localized texts. OnYes runs the chosen action
 * and closes the popup, and Close turns the blocker off again.
 */
using UnityEngine;

public class UIPausePopUp : UIPopUp
{
    public UILabel popUpmessage;

    public UILabel popUptitle;

    public UIPopUpBlocker popUpBlocker;

    public GameObject popUpLoseLife;

    private string messageQuit;

    private string messageRestart;

    private string titleQuit;

    private string titleRestart;

    private bool quit;

    private void OnYes()
    {
        // The mode stored by OpenPopUp decides which action the Yes button runs.
        if (quit)
        {
            UIMenuManager.Instance.OnPauseQuit();
        }
        else
        {
            UIMenuManager.Instance.OnRestart();
        }
        Close();
    }

    public void OpenPopUp(bool quitPopUp)
    {
        quit = quitPopUp;

        popUpBlocker.ActivateBlocker();

        Open();

        // The texts are set after Open, so they always match the mode just chosen.
        if(quit)
        {
            popUpmessage.text = Localization.Localize("PopUpPause_MessageQuit");
            popUptitle.text = Localization.Localize("PopUpPause_TitleQuit");
        }
        else
        {
            popUpmessage.text = Localization.Localize("PopUpPause_MessageRestart");
            popUptitle.text = Localization.Localize("PopUpPause_TitleRestart");
        }
        
    }

    public override void Close()
    {
        popUpBlocker.DesactivateBlocker();
        base.Close();
    }

}
