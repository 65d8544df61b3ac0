/*
 * Adds no members; only its runtime type sets it apart from a plain Notification.
 */
using System;
using System.Collections.Generic;

namespace Families.Core.Models
{
    public class NotificationAccepted : Notification
    {
        public NotificationAccepted(NotificationType type, Member poster, bool seen, DateTime date, int id, IEnumerable<Message> messages) : base(type, poster, seen, date, id, messages)
        {

        }
    }
}
