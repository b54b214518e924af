/*
 * An immutable message: the constructor sets the name, body and action once, and the private
 * setters keep them read-only for holders of INotification.
 */
using System;
using NorvaDex.Interfaces;

namespace NorvaDex.Patterns.Observer
{
    public class Notification : INotification
    {
        public Notification(int name, object body = null, Action action = null)
        {
            Name = name;
            Body = body;
            Action = action;
        }

        public int Name { get; private set; }
        public object Body { get; private set; }
        public Action Action { get; private set; }
    }
}
