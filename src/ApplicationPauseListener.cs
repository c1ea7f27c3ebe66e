/*
 * Schedules local notifications when the app is paused and cancels them when it resumes, using the
 * injected push service and game model. Unity calls OnApplicationPause with true on pause and
 * false on resume. On pause, the nearest unlock day decides between a single unlock notice and two
 * daily reminders.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;

public class ApplicationPauseListener: View
{
     [Inject]
     public ILocalPushService LocalPushService { get; set; }
     [Inject]
     public net.nortaren.infinitestairs.models.level.GameModel GameModel { get; set; }

     protected override void Start()
     {
          base.Start();
          Debug.Log(GameModel.GetClosestUnlockDay());
     }

     void OnApplicationPause(bool pauseStatus)
     {
          UpdateCollectionNotifications(pauseStatus);
     }

     private void UpdateCollectionNotifications(bool pauseStatus)
     {
          if (pauseStatus)
          {
               ScheduleCollectionNotifications();
          }
          else
          {
               // Ids 1, 2 and 3 are the ids used when scheduling, so every notification is cleared
               // whichever branch scheduled it.
               LocalPushService.CancelNotification(1);
               LocalPushService.CancelNotification(2);
               LocalPushService.CancelNotification(3);
          }
     }

     private void ScheduleCollectionNotifications()
     {
          var closestUnlockDay = GameModel.GetClosestUnlockDay();
          // Below one day, only the unlock notice is scheduled, that many days ahead; otherwise
          // two reminders go out, one and two days ahead.
          if (closestUnlockDay < 1)
          {
                LocalPushService.ScheduleLocalNotification(DateTime.Now.AddDays(closestUnlockDay),
                    "🎁NEW Character Unlocked",
                    "Run Upstairs and claim your new look today!🏃",
                    3);
          }
          else
          {
               LocalPushService.ScheduleLocalNotification(DateTime.Now.AddDays(1),
                    "🏃Shake off the sweet couch potato in you!🍠",
                    "Only YOU can climb these steps! Come beat your high score!",
                    1);

               LocalPushService.ScheduleLocalNotification(DateTime.Now.AddDays(2),
                    "🏃 Never too late... 💪",
                    "Did you finish your daily 10.000 steps? Come Upstairs!",
                    2);
          }
     }
}
