/*
 * Shows the Telecom sprites for 2.5 s through IceTimer, then fades them out over 0.3 s. When
 * Label3's fade completes it shows the hidden Tip sprite and, after a further IceTimer delay of 2,
 * loads EntrySceneName through AsyncLoader.
 */
using UnityEngine;
using NorvaDex.Utils;

public class SplashTV : MonoBehaviour
{
    public string entrySceneName = "MainMenu";

    void Start()
    {
        Transform trans = this.transform;
        UISprite tip = trans.Find("Tip").GetComponent<UISprite>();
        // Tip stays hidden until the Telecom sprites have faded out.
        CommonUtil.SetActiveSelf(tip.gameObject, false);

        IceTimer.Start(2.5f, 1,
            null,
            () =>
            {
                Transform telecom = trans.Find("Telecom");
                UISprite per = telecom.Find("Bg").GetComponent<UISprite>();
                Go.to(per, 0.3f, new GoTweenConfig().floatProp("alpha", 0f, false));
                UISprite sp1 = telecom.Find("Label1").GetComponent<UISprite>();
                Go.to(sp1, 0.3f, new GoTweenConfig().floatProp("alpha", 0f, false));
                UISprite sp2 = telecom.Find("Label2").GetComponent<UISprite>();
                Go.to(sp2, 0.3f, new GoTweenConfig().floatProp("alpha", 0f, false));
                UISprite sp3 = telecom.Find("Label3").GetComponent<UISprite>();
                Go.to(sp3, 0.3f, new GoTweenConfig().floatProp("alpha", 0f, false))
                    .setOnCompleteHandler(c =>
                    {
                        CommonUtil.SetActiveSelf(tip.gameObject, true);
                        IceTimer.Start(2f, 1, null, () =>
                        {
                            this.transform.GetComponent<AsyncLoader>().AsyncLoadLevel(entrySceneName);
                        }, true);
                    });
            }, true);
    }
}
