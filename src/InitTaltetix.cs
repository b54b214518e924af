/*
 * Performs app-wide startup once: the first instance to wake enables FacadeListener, checks the
 * connection and hands TaltetixFacade's Init to IceTimer.
 */
using NorvaDex.Utils;
using System;
using UnityEngine;

public class InitTaltetix : MonoBehaviour
{
    private static bool hasInit = false;
    private static Action gc = null;

    private void Awake()
    {
        // hasInit is static, so instances in later-loaded scenes switch themselves off here.
        if (hasInit)
        {
            this.enabled = false;
            return;
        }

        hasInit = true;

        FacadeListener.Instance.enabled = true;

        NetUtil.checkConnection(null, 3);

        IceTimer.Start(0.5f, 1, null, delegate
        {
            TaltetixFacade.Instance.Init();
        }, true);
    }


    private void Update()
    {
        this.enabled = false;
    }
}
