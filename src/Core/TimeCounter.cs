using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// One-shot scaled-time timer; each Wait spawns its own host object that destroys itself after
    /// firing.
    /// </summary>
    class TimeCounter
    {
        /// <summary>
        /// context: catching the finish wait times
        /// </summary>
        
        /* delegate type */
        //-- my template type --//
        public delegate void WaitEvent(object p);

        /* Element */
        RunClass dummyClass;



        /* Creator */

        public TimeCounter() { }

        /* function */

        // finish event
        public event WaitEvent FinishTime;

        // wait function
        // * w: wait time, param: return delegate param.
        public void Wait(float w, object param)
        {
            // reference null, create dummy object will call coroutine
            dummyClass = new GameObject("Wait Time").AddComponent<RunClass>();
            dummyClass.StartCoroutine(Waiting(w, param));
        }

        // coroutine internal
        IEnumerator Waiting(float w, object param)
        {
            // Each wait keeps its own host object, so a later Wait does not replace it.
            RunClass host = dummyClass;
            // core is this
            yield return new WaitForSeconds(w);


            // call event
            if (FinishTime != null)
            {
                FinishTime(param);
                // Clearing the event makes subscribers fire once; they must resubscribe for the
                // next wait.
                FinishTime = null;
            }

            // destory obj
            Object.Destroy(host.gameObject);
        }

    }

    /// <summary>
    /// Same as TimeCounter but uses unscaled time, so it still finishes while Time.timeScale is 0.
    /// </summary>
    class RealtimeCounter
    {
        /// <summary>
        /// context: catching the finish wait times
        /// </summary>

        /* delegate type */
        //-- my template type --//
        public delegate void WaitEvent(object p);

        /* Element */
        RunClass dummyClass;



        /* Creator */

        public RealtimeCounter() { }

        /* function */

        // finish event
        public event WaitEvent FinishTime;

        // wait function
        // * w: wait time, param: return delegate param.
        public void Wait(float w, object param)
        {
            // reference null, create dummy object will call coroutine
            dummyClass = new GameObject("Wait Time").AddComponent<RunClass>();
            dummyClass.StartCoroutine(Waiting(w, param));
        }

        // coroutine internal
        IEnumerator Waiting(float w, object param)
        {
            // Each wait keeps its own host object, so a later Wait does not replace it.
            RunClass host = dummyClass;
            // core is this
            yield return new WaitForSecondsRealtime(w);


            // call event
            if (FinishTime != null)
            {
                FinishTime(param);
                FinishTime = null;
            }

            // destory obj
            Object.Destroy(host.gameObject);
        }
    }

    /// <summary>
    /// Fires after one frame plus 0.25 s of scaled time; it stalls if timeScale is 0.
    /// </summary>
    class EndAction
    {
        /// <summary>
        /// context: catching the finish wait times
        /// </summary>

        /* delegate type */
        //-- my template type --//
        public delegate void WaitEvent(object p);

        /* Element */
        RunClass dummyClass;



        /* Creator */

        public EndAction() { }

        /* function */

        // finish event
        public event WaitEvent FinishTime;

        // wait function
        // * w: wait time, param: return delegate param.
        public void Wait(object param)
        {
            // reference null, create dummy object will call coroutine
            dummyClass = new GameObject("Wait Time").AddComponent<RunClass>();
            dummyClass.StartCoroutine(Waiting(param));
        }

        // coroutine internal
        IEnumerator Waiting(object param)
        {
            RunClass host = dummyClass;
            // this is dummy wait for end of frame
            yield return null;

            // prevent any stuck of obj, I set internal time to wait
            yield return new WaitForSeconds(0.25f);

            // call event
            if (FinishTime != null)
            {
                FinishTime(param);
                FinishTime = null;
            }

            // destory obj
            Object.Destroy(host.gameObject);
        }
    }
}
