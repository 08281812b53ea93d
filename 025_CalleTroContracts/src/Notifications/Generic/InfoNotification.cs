/*
 * Has no factory, so callers must set Parameters themselves.
 */
using CalleTro.Contracts.Notifications.Models;

namespace CalleTro.Contracts.Notifications.Generic;

public class InfoNotification : BaseNotification
{
    
}
