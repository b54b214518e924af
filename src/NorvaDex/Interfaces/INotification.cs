using System;

namespace NorvaDex.Interfaces
{
    /// <summary>
    /// A message sent through the Facade: its name, an optional body and an optional action.
    /// </summary>
    public interface INotification
    {
        int Name { get; }
        object Body { get; }
        Action Action { get; }
    }
}
