/*
 * Keeps a thread-safe map from thread id to display name, backed by a ConcurrentDictionary. The
 * first name registered for an id is kept and later names are ignored, while a null name is
 * replaced by a formatted default that embeds the id. Lookups never throw: an unknown id comes
 * back as its own decimal string. A native call exposes the operating system's current thread id.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using gv = a.gv;

namespace 꽷
{
    public class ThreadNameRegistry
    {
        private readonly ConcurrentDictionary<int, string> _threadNames;
        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();
        public class ThreadInfo
        {
            public int ThreadId
            {
                get
                {
                    return _threadId;
                }
                set
                {
                    _threadId = value;
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }

            private int _threadId;
            private string _name;

            public ThreadInfo()
            {
            }

            public ThreadInfo(int threadId, string name)
            {
                this.ThreadId = threadId;
                // Applies the same null default as TryRegister, so both give one format for
                // unnamed threads.
                this.Name = name ?? string.Format(gv.꼩꼳(), (object)threadId);
            }
        }

        public ThreadNameRegistry()
        {
            this._threadNames = new ConcurrentDictionary<int, string>();
        }

        public bool TryRegister(int threadId, string name)
        {
            try
            {
                // Reports true for an id already present without replacing its name. If another
                // thread adds the id between this check and TryAdd, TryAdd returns false.
                if (this.IsRegistered(threadId))
                    return true;
                string name1 = name ?? string.Format(gv.꼩꼳(), (object)threadId);
                return this._threadNames.TryAdd(threadId, name1);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetName(int threadId)
        {
            try
            {
                string str;
                if (this._threadNames.TryGetValue(threadId, out str))
                    return str;
                // An unregistered id such as 42 returns "42".
                return threadId.ToString();
            }
            catch (Exception)
            {
                return threadId.ToString();
            }
        }

        private bool IsRegistered(int threadId)
        {
            return this._threadNames.ContainsKey(threadId);
        }
    }
}
