/*
 * Quit confirmation dialog: Yes hides it, plays the exit sound, sends MAIN_STOP_SCENE_RUN and
 * quits the application from a 0.35 s timer, while No plays a click and just hides.
 */
using UnityEngine;
using NorvaDex.Utils;
using NorvaDex.Patterns;
using Prime31;

public class ExitDlg : BasePopupUI {

    public override void Show()
    {
        base.Show();
    }

    public void OnClick()
    {
        // Buttons are told apart by the name of the object the UI camera last hit.
        string name = UICamera.lastHit.transform.name;
        switch (name)
        {
            case "Yes":
                Hide();

                SoundManager.PlaySound((int)Global.MAIN_MENU_SOUND.Exit);
                Facade.Instance.SendNotification(Notifications.MAIN_STOP_SCENE_RUN);
                IceTimer.Start(0.35f, 1, null, delegate()
                {
                    Application.Quit();
                });
                break;
            case "No":
                SoundManager.PlaySound((int)Global.MAIN_MENU_SOUND.Click);
                Hide();
                break;
        }
    }
   
}
