// Stand-in for the Firebase SDK's task extensions: the continuation runs on the engine's main thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(done => Engine.Post(() => continuation(done)));
        }
    }
}
