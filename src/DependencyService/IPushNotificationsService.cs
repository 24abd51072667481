/*
 * Platform contract for subscribing or unsubscribing a user, identified by a numeric Id, for
 * Firebase push notifications.
 */
namespace QuasaNex.Mobile.DependencyService
{
    public interface IPushNotificationsService
    {
        void SuscribeFirebase(int UserId);
        void UnsubscribeFirebase(int UserId);
    }
}
