/*
 * Has no factory; Parameters stay null unless the caller sets them.
 */
using System.Dynamic;
using CalleTro.Contracts.Notifications.Models;

namespace CalleTro.Contracts.Notifications.Generic;

public class WarningNotification : BaseNotification
{
}
