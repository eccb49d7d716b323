// Stand-in for Unity Atoms (not to be had here): the generic base types and the base atoms that the
// game uses. Events call what is registered; a variable raises its Changed event when its value changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityAtoms
{
    public class EditorIconAttribute : Attribute
    {
        public EditorIconAttribute(string icon) { }
    }

    public class AtomEvent<T> : ScriptableObject
    {
        Action<T> handlers;
        Action plainHandlers;

        public void Register(Action<T> handler) => handlers += handler;

        public void Register(Action handler) => plainHandlers += handler;

        public void Unregister(Action<T> handler) => handlers -= handler;

        public void Unregister(Action handler) => plainHandlers -= handler;

        public void Raise(T item)
        {
            handlers?.Invoke(item);
            plainHandlers?.Invoke();
        }
    }

    public abstract class AtomFunction<T1, T2> : ScriptableObject
    {
    }

    public class AtomVariable<T, E> : ScriptableObject where E : AtomEvent<T>
    {
        T value;
        public E Changed;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;
                this.value = value;
                if (Changed)
                    Changed.Raise(value);
            }
        }
    }
}

namespace UnityAtoms.BaseAtoms
{
    public sealed class VoidEvent : ScriptableObject
    {
        Action handlers;

        public void Register(Action handler) => handlers += handler;

        public void Unregister(Action handler) => handlers -= handler;

        public void Raise() => handlers?.Invoke();
    }

    public sealed class IntEvent : AtomEvent<int>
    {
    }

    public sealed class IntVariable : AtomVariable<int, IntEvent>
    {
    }

    /// <summary>
    /// A plain value here, unlike Unity Atoms, where a FloatReference can instead read a constant
    /// or a variable.
    /// </summary>
    public class FloatReference
    {
        public float Value;
    }
}
