/*
 * Splash screen: fades in the Taltetix logo, then slides its label in from 600 units to the right.
 * After WaitTime real-time seconds it starts an additive load of EntrySceneName. When the load
 * finishes it fades out every child sprite and destroys the whole root object.
 */
using UnityEngine;
using NorvaDex.Utils;


public class Splash : MonoBehaviour
{
    public float WaitTime = 2.5f;
    public float HideTime = 1f;
    public string EntrySceneName = "MainMenu";

    private Transform logo;
    private Transform label;
    private Vector3 originPosLogo;
    private Vector3 originPosLabel;
    private AsyncLoader loader;
    private float startTime;

    // Use this for initialization
    void Start()
    {
        // Disabled during setup so Update cannot run before loader and startTime are assigned.
        this.enabled = false;

        var taltetix = this.transform.Find("Taltetix");
        CommonUtil.SetActiveRecursively(taltetix.gameObject, true);
        logo = taltetix.Find("Logo");
        label = taltetix.Find("Label");
        originPosLogo = logo.localPosition;
        originPosLabel = label.localPosition;
        Vector3 pos = originPosLabel;
        pos.x += 600f;
        label.localPosition = pos;

        var sprite = logo.GetComponent<UISprite>();
        sprite.alpha = 0f;

        // The label slide starts only after the 1 s logo fade completes.
        Go.to(sprite, 1f, new GoTweenConfig().floatProp("alpha", 1f, false).onComplete(delegate(AbstractGoTween obj)
        {
            Go.to(label, 0.5f, new GoTweenConfig().localPosition(originPosLabel, false).setEaseType(GoEaseType.ElasticOut)
            );
        }));

        loader = this.GetComponent<AsyncLoader>();
        startTime = Time.realtimeSinceStartup;

        this.enabled = true;
    }

    void Update()
    {
        // realtimeSinceStartup ignores timeScale; setting WaitTime to int.MaxValue makes sure the
        // load is requested only once.
        if (Time.realtimeSinceStartup - startTime >= WaitTime)
        {
            loader.AsyncLoadLevelAdditive(EntrySceneName);
            WaitTime = int.MaxValue;
        }
        else if (loader.async != null && loader.async.isDone)
        {
            this.enabled = false;
            UISprite[] sprites = this.transform.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < sprites.Length; i++)
            {
                // Each sprite's fade calls Destroy on the root when it completes.
                Go.to(sprites[i], HideTime, new GoTweenConfig().floatProp("alpha", 0f, false)
                    .onComplete(delegate(AbstractGoTween obj)
                    {
                        Destroy(this.gameObject.transform.root.gameObject);
                    })
                );
            }
        }
    }
}
