using System.Collections.Generic;
using NorvaDex.Interfaces;

namespace NorvaDex.Patterns
{
    /// <summary>
    /// Handles the notifications it lists for one screen; registered with the Facade.
    /// </summary>
    public abstract class Mediator : INotifier
    {
        private string mediatorName;

        public Mediator()
        {
        }

        /// <summary>
        /// The class name unless set.
        /// </summary>
        public string MediatorName
        {
            get { return mediatorName ?? GetType().Name; }
            set { mediatorName = value; }
        }

        public virtual void OnRegister()
        {
        }

        public virtual IList<int> ListNotificationInterests()
        {
            return new List<int>();
        }

        public virtual void HandleNotification(INotification notification)
        {
        }

        public void SendNotification(int name)
        {
            Facade.Instance.SendNotification(name);
        }

        public void SendNotification(int name, object body)
        {
            Facade.Instance.SendNotification(name, body);
        }
    }
}
