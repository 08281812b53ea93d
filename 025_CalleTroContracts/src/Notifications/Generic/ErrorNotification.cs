/*
 * Wraps a software error. Create fills Parameters from the software error factory, so the severity
 * is "error" and the tag is Software.
 */
using System.Dynamic;
using CalleTro.Contracts.Notifications.Models;

namespace CalleTro.Contracts.Notifications.Generic;

public class ErrorNotification : BaseNotification
{
    public static ErrorNotification Create(string key, ExpandoObject? additionalParameters = null)
    {
        return new ErrorNotification
        {
            Parameters = NotificationParameters.CreateNotificationSoftwareError(key, additionalParameters)
        };
    }
}
