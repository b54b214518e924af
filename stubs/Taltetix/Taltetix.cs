// Stand-in of the platform SDK (payments, achievements, leaderboards, toasts, dialogs, more games, offer wall).
// Billing and sign-in are not rebuilt: every purchase answers unpaid, on the next frame, through
// FacadeListener's failure event. Only a test's own call (tests/Game.Tests, through PayForTests) can make it pay.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

public class TaltetixFacade
{
    static TaltetixFacade instance;
    public static TaltetixFacade Instance { get { return instance ?? (instance = new TaltetixFacade()); } }

    /// <summary>Test-only: set by a test's own call to have the next purchases paid.</summary>
    internal bool PayForTests;
    /// <summary>What the game asked of the SDK, in order: "billing 4", "score ... 120", ...</summary>
    public readonly List<string> Asked = new List<string>();
    readonly List<string> unlocked = new List<string>();
    readonly Dictionary<string, int> scores = new Dictionary<string, int>();

    void Say(string line)
    {
        Asked.Add(line);
        Console.WriteLine("[sdk] " + line);
    }

    public void Init() { Say("init"); }

    public bool IsBillingSupported() { return true; }

    public void DoBilling(int code)
    {
        Say("billing " + code);
        bool paid = PayForTests;
        FacadeListener.Instance.NextFrame(() =>
        {
            Action<int, string> e = paid ? FacadeListener.OnPaymentSuccessEvent : FacadeListener.OnPaymentFailureEvent;
            Console.WriteLine("[sdk] billing " + code + (paid ? " paid" : " not paid"));
            if (e != null) e(code, "");
        });
    }

    public void Toast(string text, bool isLong = false) { Say("toast " + text); }

    public void ShowAlertDialog(string title, string message, string button1, string button2, string button3, bool cancelable)
    {
        Say("alert " + title + ": " + message + " [" + button1 + "]");
    }

    public void ShowMoreGame(bool show) { Say("more games"); }
    public void ShowAchievements() { Say("achievements"); }
    public void ShowAllLeaderBoards() { Say("leaderboards"); }
    public void ShowFreeCoin() { Say("offer wall (grants nothing here)"); }

    public void UnlockAchievement(string id)
    {
        Say("unlock " + id);
        if (!unlocked.Contains(id)) unlocked.Add(id);
    }

    public void SubmitScore(string board, int score)
    {
        Say("score " + board + " " + score);
        scores[board] = score;
    }

    /// <summary>Answers on the next frame with the ids unlocked so far: [{"id": "...", "state": 0}].</summary>
    public void LoadAchievements(Action<string> onLoaded)
    {
        Say("load achievements");
        string json = "[" + string.Join(",", unlocked.ConvertAll(id => "{\"id\": \"" + id + "\", \"state\": 0}")) + "]";
        FacadeListener.Instance.NextFrame(() => onLoaded(json));
    }
}

/// <summary>Receives the SDK's answers and raises them as events; it survives scene loads.</summary>
public class FacadeListener : MonoBehaviour
{
    static FacadeListener instance;
    readonly List<KeyValuePair<float, Action>> queue = new List<KeyValuePair<float, Action>>();

    public static Action<int, string> OnPaymentSuccessEvent, OnPaymentCancelEvent, OnPaymentFailureEvent, OnPaymentTimesOutEvent;
    public static Action<int> GetFreeGoldSuccessEvent;
    public static Action<string> OnAlertDlgBtnClickEvent;

    public static FacadeListener Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("FacadeListener");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FacadeListener>();
            }
            return instance;
        }
    }

    internal void NextFrame(Action answer) { queue.Add(new KeyValuePair<float, Action>(Time.time, answer)); }

    void Update()
    {
        foreach (var a in queue.ToArray())
        {
            if (a.Key >= Time.time) continue;
            queue.Remove(a);
            a.Value();
        }
    }
}

/// <summary>The SDK's remote settings, in their plainest form.</summary>
public static class TaltetixConf
{
    public static bool moreOn = false;
    public static bool voteOn = false;
    public static string voteUrl = "";
}
