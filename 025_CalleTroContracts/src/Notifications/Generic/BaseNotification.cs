/*
 * Base notification holding Parameters, which stay null until a factory or initializer sets them.
 */
using CalleTro.Contracts.Notifications.Models;

namespace CalleTro.Contracts.Notifications.Generic;

public abstract class BaseNotification
{
    public NotificationParameters Parameters { get; set; } = null!;

    protected BaseNotification() 
    {
    }
}
