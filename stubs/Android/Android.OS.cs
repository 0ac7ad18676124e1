// Stand-in for Android.OS: the one main loop (Looper), Handler, Message, Bundle, binders and ParcelUuid.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;
using Java.Lang;

namespace Android.OS
{
    // The main loop is run by the host on its main thread: PrepareMainLooper, then RunPending,
    // RunUntilIdle and WaitForWork. Posts from any thread queue here; delays are real time.
    public sealed class Looper
    {
        readonly List<Entry> queue = new List<Entry>();
        long sequence;

        public static Looper MainLooper { get; } = new Looper();

        public System.Threading.Thread Thread { get; private set; }

        internal bool IsCurrentThread => System.Threading.Thread.CurrentThread == Thread;

        public static void PrepareMainLooper()
        {
            MainLooper.Thread = System.Threading.Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext());
        }

        internal void Enqueue(Handler target, object callback, Message message, long delayMillis)
        {
            lock (queue)
            {
                var entry = new Entry(Environment.TickCount64 + System.Math.Max(0, delayMillis), ++sequence, target, callback, message);
                var i = queue.FindIndex(e => e.Due > entry.Due);
                queue.Insert(i < 0 ? queue.Count : i, entry);
                Monitor.PulseAll(queue);
            }
        }

        internal void Post(Action action, long delayMillis = 0) => Enqueue(null, action, null, delayMillis);

        internal void Remove(Predicate<Entry> match)
        {
            lock (queue)
                queue.RemoveAll(match);
        }

        Entry Next(long last)
        {
            lock (queue)
            {
                var now = Environment.TickCount64;
                var i = queue.FindIndex(e => e.Due > now || e.Sequence <= last);
                if (i < 0 || queue[i].Due > now)
                    return null;
                var entry = queue[i];
                queue.RemoveAt(i);
                return entry;
            }
        }

        // Runs the work that is due, except what that work posts: that waits for the next pass.
        public bool RunPending()
        {
            long last;
            lock (queue)
                last = sequence;
            var ran = false;
            for (Entry e; (e = Next(last)) != null; ran = true)
            {
                if (e.Callback is Action action)
                    action();
                else if (e.Callback is IRunnable runnable)
                    runnable.Run();
                else
                    e.Target.HandleMessage(e.Message);
            }
            return ran;
        }

        public void RunUntilIdle()
        {
            while (RunPending()) { }
        }

        // Blocks until some work is due or the timeout ends; true when work is due.
        public bool WaitForWork(TimeSpan timeout)
        {
            var end = Environment.TickCount64 + (long)timeout.TotalMilliseconds;
            lock (queue)
            {
                for (var now = Environment.TickCount64; queue.Count == 0 || queue[0].Due > now; now = Environment.TickCount64)
                {
                    if (now >= end)
                        return false;
                    Monitor.Wait(queue, (int)(System.Math.Min(end, queue.Count > 0 ? queue[0].Due : end) - now));
                }
                return true;
            }
        }

        internal sealed record Entry(long Due, long Sequence, Handler Target, object Callback, Message Message);
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Looper.MainLooper.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// Every handler here posts to the main loop, whatever thread creates it; on Android a
        /// handler binds to the creating thread's looper and throws if that thread has none.
        /// </summary>
        public Handler() { }

        protected Handler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual void HandleMessage(Message msg) { }

        public bool Post(Action action) => PostDelayed(action, 0);

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.MainLooper.Enqueue(this, action, null, delayMillis);
            return true;
        }

        public bool PostDelayed(IRunnable r, long delayMillis)
        {
            Looper.MainLooper.Enqueue(this, r, null, delayMillis);
            return true;
        }

        public bool SendMessage(Message msg)
        {
            Looper.MainLooper.Enqueue(this, null, msg, 0);
            return true;
        }

        /// <summary>
        /// The message here is new rather than taken from a pool, and its target is not set,
        /// whereas Android's ObtainMessage sets it to this handler.
        /// </summary>
        public Message ObtainMessage(int what) => new Message { What = what };

        public void RemoveCallbacks(Action action) => Looper.MainLooper.Remove(e => e.Target == this && Equals(e.Callback, action));

        public void RemoveCallbacks(IRunnable r) => Looper.MainLooper.Remove(e => e.Target == this && e.Callback == r);

        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.MainLooper.Remove(e => e.Target == this && (token == null || e.Message?.Obj == token));
    }

    public sealed class Message : Java.Lang.Object
    {
        Bundle data;

        public int What { get; set; }
        public int Arg1 { get; set; }
        public Java.Lang.Object Obj { get; set; }

        public Bundle Data
        {
            get => data ??= new Bundle();
            set => data = value;
        }

        public static Message Obtain() => new Message();
    }

    public interface IParcelable { }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        T Get<T>(string key) => values.TryGetValue(key, out var v) && v is T t ? t : default;

        public int GetInt(string key) => Get<int>(key);
        public sbyte GetByte(string key) => Get<sbyte>(key);
        public string GetString(string key) => Get<string>(key);
        public byte[] GetByteArray(string key) => Get<byte[]>(key);
        public IParcelable GetParcelable(string key) => Get<IParcelable>(key);
        public void PutInt(string key, int value) => values[key] = value;
        public void PutByte(string key, sbyte value) => values[key] = value;
        public void PutString(string key, string value) => values[key] = value;
        public void PutByteArray(string key, byte[] value) => values[key] = value;
        public void PutParcelable(string key, IParcelable value) => values[key] = value;
    }

    public sealed class PersistableBundle : Java.Lang.Object { }

    public interface IBinder { }

    public class Binder : Java.Lang.Object, IBinder { }

    public sealed class ParcelUuid : Java.Lang.Object, IParcelable
    {
        public ParcelUuid(Java.Util.UUID uuid)
        {
            Uuid = uuid;
        }

        public Java.Util.UUID Uuid { get; }

        public override string ToString() => Uuid.ToString();
    }
}
