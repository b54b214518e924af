// Stand-in of the NGUI toolkit (global namespace): widgets keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    float _alpha = 1;
    Color _color = Color.white;

    public Color color { get { return _color; } set { _color = value; _alpha = value.a; } }
    public float alpha { get { return _alpha; } set { _alpha = value; _color.a = value; } }
    public int depth { get; set; }
    public virtual void MakePixelPerfect() { }
}

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public Rect inner;
    }
}

public class UIFont : MonoBehaviour { }

public class UISprite : UIWidget
{
    float _fillAmount = 1;
    public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    public UIAtlas atlas { get; set; }

    /// <summary>The art is not here: the sprite's size is its scale, as a pixel-perfect NGUI sprite's is.</summary>
    public UIAtlas.Sprite GetAtlasSprite()
    {
        return new UIAtlas.Sprite { inner = new Rect(0, 0, transform.localScale.x, transform.localScale.y) };
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; }
    public UIFont font { get; set; }
}

/// <summary>The game's variant of NGUI's sprite animation: numbered frames, shown one at a time.
/// The atlas is not here, so a blank one has ten frames (the digits 0 to 9 of the number sprites).</summary>
public class UISpriteAnimation : MonoBehaviour
{
    int _frames = 10;
    bool playing;
    float time;

    public int frames { get { return _frames; } }
    public int currentFrame { get; set; }
    public bool loop { get; set; }
    public int framesPerSecond { get; set; } = 30;

    public void RebuildSpriteList() { }

    public void gotoAndStop(int frame)
    {
        currentFrame = frame;
        playing = false;
    }

    public void gotoAndPlay(int frame)
    {
        currentFrame = frame;
        playing = true;
        time = 0;
    }

    void Update()
    {
        if (!playing || framesPerSecond <= 0) return;
        time += Time.deltaTime;
        float step = 1f / framesPerSecond;
        while (time >= step)
        {
            time -= step;
            if (currentFrame + 1 < _frames) currentFrame++;
            else if (loop) currentFrame = 0;
            else { playing = false; return; }
        }
    }
}

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2 + 4);
        buffer[size++] = item;
    }
}

public class UIPanel : MonoBehaviour
{
    /// <summary>The active widgets below this panel.</summary>
    public BetterList<UIWidget> widgets
    {
        get
        {
            BetterList<UIWidget> list = new BetterList<UIWidget>();
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) list.Add(w);
            return list;
        }
    }
}

public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);

    public OnValueChange onValueChange;
    float _value;

    public float sliderValue
    {
        get { return _value; }
        set
        {
            _value = Mathf.Clamp01(value);
            if (onValueChange != null) onValueChange(_value);
        }
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The last object a touch or click hit; the host sets it when it clicks.</summary>
    public static RaycastHit lastHit;
}
