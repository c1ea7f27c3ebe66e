using System;

public interface ILocalPushService
{
    void ScheduleLocalNotification(DateTime when, string title, string body, int id);

    void CancelNotification(int id);
}
