/*
 * Recycles instances of a class with a parameterless constructor through a stack. New hands back
 * the most recently stored object after the reset callback, or constructs a fresh one and runs the
 * init callback. Store pushes without resetting or checking, so an object stored twice can be
 * returned by New twice.
 */
using System;
using System.Collections.Generic;

namespace com.puzzle.minigame.manager
{
    public class ObjectPool<T> where T : class, new()
    {
        private readonly Stack<T> _objectStack;

        private readonly Action<T> _resetAction;

        private readonly Action<T> _initAction;

        public ObjectPool(Action<T> resetAction = null, Action<T> initAction = null)
        {
            _objectStack = new Stack<T>();
            _resetAction = resetAction;
            _initAction = initAction;
        }

        public T New()
        {
            if (_objectStack.Count > 0)
            {
                T item = _objectStack.Pop();
                if (_resetAction != null)
                    _resetAction(item);
                return item;
            }
            T newInstance = new T();
            if (_initAction != null)
                _initAction(newInstance);
            return newInstance;
        }

        public void Store(T obj)
        {
            _objectStack.Push(obj);
        }
    }
}
