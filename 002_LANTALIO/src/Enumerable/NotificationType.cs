/*
 * Notification kinds; RosterStorage raises an Error one when its listing download cannot start.
 */
namespace LANTALIO.Enumerable
{
    public enum NotificationType
    {
        Success,
        Error,
        Warning
    }
}
