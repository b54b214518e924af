using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns.Observer;

namespace NorvaDex.Patterns
{
    /// <summary>
    /// One Facade serves every scene: it keeps the registered mediators and routes each
    /// notification to those that listed its name, in registration order.
    /// </summary>
    public class Facade : INotifier
    {
        private static Facade instance;

        private readonly List<Mediator> mediators = new List<Mediator>();
        private readonly Dictionary<Mediator, IList<int>> interests = new Dictionary<Mediator, IList<int>>();

        public static Facade Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Facade();
                }
                return instance;
            }
        }

        /// <summary>
        /// The interests are taken before OnRegister, so a mediator may send from OnRegister a
        /// notification it handles itself. A mediator of the same name replaces the old one.
        /// </summary>
        public void RegisterMediator(Mediator mediator)
        {
            RemoveMediator(mediator.MediatorName);
            interests[mediator] = mediator.ListNotificationInterests();
            mediators.Add(mediator);
            mediator.OnRegister();
        }

        public void RemoveMediator(string name)
        {
            Mediator old = mediators.Find(m => m.MediatorName == name);
            if (old != null)
            {
                mediators.Remove(old);
                interests.Remove(old);
            }
        }

        public void SendNotification(int name)
        {
            SendNotification(name, null);
        }

        /// <summary>
        /// Goes over a copy of the list, so a mediator may remove itself while handling it.
        /// </summary>
        public void SendNotification(int name, object body)
        {
            INotification notification = new Notification(name, body);
            foreach (Mediator mediator in mediators.ToArray())
            {
                if (mediators.Contains(mediator) && interests[mediator].Contains(name))
                {
                    mediator.HandleNotification(notification);
                }
            }
        }
    }
}
