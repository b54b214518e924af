using UnityEngine;

[ExecuteInEditMode]
public class Ornament : MonoBehaviour
{
    public bool bossOrna = true;
    public Ornament()
    {
    }

    private void Awake()
    {
        // Disabling in Awake stops per-frame callbacks, in edit mode too.
        base.enabled = false;
    }
}
