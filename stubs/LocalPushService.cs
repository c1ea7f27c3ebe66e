// Stand-in for the phone's local notifications: a scheduled reminder is written through Debug.Log and
// kept pending until it is cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalPushService : ILocalPushService
{
    private readonly HashSet<int> _pending = new HashSet<int>();

    public void ScheduleLocalNotification(DateTime when, string title, string body, int id)
    {
        _pending.Add(id);
        Debug.Log($"notification {id} scheduled for {when:yyyy-MM-dd HH:mm}: {title} / {body}");
    }

    public void CancelNotification(int id)
    {
        if (_pending.Remove(id)) Debug.Log($"notification {id} cancelled");
    }
}
