/*
 * Purchase dialog built on FrameDlg. Once the frame animation completes, it spins a "Circle"
 * background and pulses each feature object in turn. Each pulse scales to 1.2 and back at 0.15
 * seconds per leg, then moves to the next object, and after the last one it waits a second before
 * starting over. Buy hides the dialog and requests billing item 3 when billing is supported. Any
 * Hide after the first sends notification 34 a tenth of a second later if no other popup is
 * showing.
 */
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class CheatDlg : FrameDlg
{
    public Transform[] featureObjs;

    public void OnClick()
    {
        SoundManager.PlaySound(0);
        var name = UICamera.lastHit.transform.name;
        switch (name)
        {
            case "Buy":
                Hide();
                if (TaltetixFacade.Instance.IsBillingSupported())
                    TaltetixFacade.Instance.DoBilling(3);
                break;
            case "CloseBtn":
                Hide();
                break;
        }
    }
    Transform circleBg;
    void FixedUpdate()
    {
        if(circleBg != null)
        {
            // Turns one degree about z per physics step. This runs only after frameComplete
            // enables the component.
            circleBg.Rotate(new Vector3(0,0,-1));
        }
    }
    public override void Hide()
    {
        if(!firstHide && this.gameObject.active)
        {
            IceTimer.Start(0.1f,1,null,()=>{
                if(!BasePopupUI.HasUIShow())
                    ((INotifier)Facade.Instance).SendNotification(34);
            });
        }
        base.Hide();
    }
    int featureIdx = 0;
    protected override void frameComplete()
    {
        // Looks under dlgBg first and falls back to content. If neither has a Circle, FixedUpdate
        // does nothing.
        circleBg = dlgBg.Find("Circle");
        if(circleBg == null)
        {
            circleBg = content.Find("Circle");
        }
        featureIdx = 0;
        showFeature();
        enabled = true;
    }

    void showFeature()
    {
        if(featureObjs != null && featureObjs.Length > 0)
        {
            for(int i = featureObjs.Length - 1;i >= 0;i--)
            {
                // Kills the tweens on every feature object, so a restart does not leave two pulse
                // chains running at once.
                Go.killAllTweensWithTarget(featureObjs[i]);
            }
            var curTrans = featureObjs[featureIdx];
            curTrans.scaleTo(0.15f,Vector3.one * 1.2f).setOnCompleteHandler((c)=>{
                curTrans.scaleTo(0.15f,Vector3.one).setOnCompleteHandler((d)=>{
                    featureIdx++;
                    if(featureIdx >= featureObjs.Length)
                    {
                        featureIdx = 0;
                        IceTimer.Start(1,1,null,()=>{
                            // The timer and tweens can fire after the dialog has been hidden or
                            // destroyed. These checks end the chain in that case.
                            if(this == null || gameObject == null || !gameObject.active)
                                return;
                            showFeature();
                        });
                    }else{
                        if(this == null || gameObject == null || !gameObject.active)
                            return;
                        showFeature();
                    }
                });
            });
        }
    }
}
