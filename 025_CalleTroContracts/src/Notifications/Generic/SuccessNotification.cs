/*
 * Wraps a software success. Create fills Parameters from the software success factory, which gives
 * severity "success", tag Software and the current UTC time.
 */
using System.Dynamic;
using CalleTro.Contracts.Notifications.Models;

namespace CalleTro.Contracts.Notifications.Generic;

public class SuccessNotification : BaseNotification
{
    public static SuccessNotification Create(string key, ExpandoObject? additionalParameters = null)
    {
        return new SuccessNotification
        {
            Parameters = NotificationParameters.CreateNotificationSoftwareSuccess(key, additionalParameters)
        };
    }
}
