/*
 * Runs a delegate after a delay in seconds by starting a coroutine on the given behaviour; the
 * last behaviour passed is kept in a field.
 */
using System.Collections;
using UnityEngine;

namespace net.nortaren.infinitestairs.service
{
    public class TaskService
    {
        public delegate void Task();
        private MonoBehaviour _behaviour;

        public void Add(MonoBehaviour behaviour, float delay, Task task)
        {
            _behaviour = behaviour;
            _behaviour.StartCoroutine(DoTask(task, delay));
        }

        private static IEnumerator DoTask(Task task, float delay)
        {
            yield return new WaitForSeconds(delay);
            task();
        }
    }
}
