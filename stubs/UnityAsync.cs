/*
 * Stands in for the UnityAsync plug-in: awaiting `new WaitForSecondsRealtime(s)` resumes the
 * awaiting method after s simulated seconds, on a later frame of the engine, and
 * ResourceRequestAwaiter awaits a ResourceRequest and gives its asset.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityAsync.Awaiters;

namespace UnityAsync
{
    public static class AwaiterExtensions
    {
        public static WaitForSecondsRealtimeAwaiter GetAwaiter(this WaitForSecondsRealtime instruction)
        {
            return new WaitForSecondsRealtimeAwaiter(instruction.waitTime);
        }
    }
}

namespace UnityAsync.Awaiters
{
    public class WaitForSecondsRealtimeAwaiter : INotifyCompletion
    {
        private float seconds;
        private bool is_done;

        public WaitForSecondsRealtimeAwaiter(float seconds)
        {
            this.seconds = seconds;
        }

        public bool IsCompleted { get { return is_done; } }

        public void OnCompleted(Action continuation)
        {
            EngineHost.schedule(seconds, () =>
            {
                is_done = true;
                continuation();
            });
        }

        public void GetResult() { }
    }

    public class ResourceRequestAwaiter : INotifyCompletion
    {
        private ResourceRequest request;

        public ResourceRequestAwaiter(ResourceRequest request)
        {
            this.request = request;
        }

        public bool IsCompleted { get { return request.isDone; } }

        public void OnCompleted(Action continuation)
        {
            request.completed += _ => continuation();
        }

        public UnityEngine.Object GetResult()
        {
            return request.asset;
        }
    }
}
