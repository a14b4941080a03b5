// Part of the stand-in engine (not a Unity type): finds and calls the message methods Unity calls by name (Awake, Update, OnTriggerEnter2D, ...), public or private, anywhere in the class chain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Type[] ColliderArg = { typeof(Collider2D) };
        private static Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name, Type[] args)
        {
            Dictionary<string, MethodInfo> byName;
            if (!cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                cache[type] = byName;
            }
            string key = args.Length == 0 ? name : name + "/" + args.Length;
            MethodInfo m;
            if (byName.TryGetValue(key, out m))
            {
                return m;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethod(name, Flags, null, args, null);
                if (m != null)
                {
                    break;
                }
            }
            byName[key] = m;
            return m;
        }

        // Calls b.name(); an exception is logged as Unity does and the frame goes on.
        internal static void Send(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name, Type.EmptyTypes);
            if (m != null)
            {
                Call(b, m, null);
            }
        }

        internal static void SendCollider(MonoBehaviour b, string name, Collider2D other)
        {
            MethodInfo m = Find(b.GetType(), name, ColliderArg);
            if (m != null)
            {
                Call(b, m, new object[] { other });
            }
        }

        private static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(b, args);
                // Start and the like may be coroutines.
                IEnumerator routine = result as IEnumerator;
                // Any message returning IEnumerator is started as a coroutine here, Awake
                // included; Unity runs Start that way but not Awake.
                if (routine != null && Object.Alive(b))
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
