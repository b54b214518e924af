/*
 * Checks how the Facade singleton routes notifications to mediators, and how long IceTimer waits
 * before it fires. Listener records each notification it handles as "name:body". Its OnRegister
 * sends the first name it listens for, so registering a Listener delivers that notification to
 * itself. The asserts follow the order of registering, removing and sending.
 */
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using UnityEngine;
using Xunit;

public class FrameworkTest
{
    class Listener : Mediator
    {
        public readonly List<string> got = new List<string>();
        readonly int[] names;
        public bool removeOnFirst;

        public Listener(string name, params int[] names)
        {
            MediatorName = name;
            this.names = names;
        }

        public override void OnRegister() { SendNotification(names[0], "from OnRegister"); }
        public override IList<int> ListNotificationInterests() { return new List<int>(names); }

        public override void HandleNotification(INotification notification)
        {
            got.Add(notification.Name + ":" + notification.Body);
            // With removeOnFirst, the mediator removes itself inside its first HandleNotification,
            // so later sends no longer reach it.
            if (removeOnFirst) Facade.Instance.RemoveMediator(MediatorName);
        }
    }

    [Fact]
    public void FacadeRoutesToTheMediatorsThatListedTheName()
    {
        Play.Start("Payment");
        Listener a = new Listener("A", 100) { removeOnFirst = true };
        Listener b = new Listener("B", 100, 101);
        Facade.Instance.RegisterMediator(a);
        Assert.Equal(new[] { "100:from OnRegister" }, a.got);

        Facade.Instance.RegisterMediator(b);
        // A has already removed itself while handling its own OnRegister notification, so only B
        // receives the 100 that B's OnRegister sends.
        Assert.Equal(new[] { "100:from OnRegister" }, b.got);

        ((INotifier)Facade.Instance).SendNotification(100, 1);
        ((INotifier)Facade.Instance).SendNotification(999);
        // Nothing listens for 999, so B's list only gains the 100 sent with body 1.
        Assert.Equal(new[] { "100:from OnRegister", "100:1" }, b.got);
        Assert.Single(a.got);

        // The name "A" was freed when A removed itself, so a new mediator can register under it.
        Listener again = new Listener("A", 101);
        Facade.Instance.RegisterMediator(again);
        Facade.Instance.SendNotification(101, "x");
        Assert.Equal(new[] { "101:from OnRegister", "101:x" }, again.got);
        Assert.Equal("101:x", b.got[b.got.Count - 1]);
    }

    [Fact]
    public void IceTimerFiresOnceAfterItsDelayAndAcrossASceneLoad()
    {
        Play.Start("Payment");
        int fired = 0;
        IceTimer.Start(0.5f, 1, null, () => fired++);
        // The 0.4 s step stays below the 0.5 s delay. The next 0.2 s after the scene load brings
        // the total to 0.6 s, so the timer fires, and the extra second shows it fires only once.
        Engine.Run(0.4f);
        Assert.Equal(0, fired);
        Application.LoadLevel("SelectLevel");
        Engine.Run(0.2f);
        Assert.Equal(1, fired);
        Engine.Run(1f);
        Assert.Equal(1, fired);
    }
}
