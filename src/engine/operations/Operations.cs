using System;
using System.Collections.Generic;
using engine.unity;

namespace engine.operations
{
    /// <summary>
    /// A piece of work done in steps on the player loop.
    /// </summary>
    public abstract class BaseOperation
    {
        /// <summary>
        /// Does one step; true when the operation is finished.
        /// </summary>
        public abstract bool Step();
    }

    public sealed class ActionOperation : BaseOperation
    {
        private readonly Action _action;

        public ActionOperation(Action action)
        {
            _action = action;
        }

        public override bool Step()
        {
            _action();
            return true;
        }
    }

    /// <summary>
    /// Runs its operations one after another.
    /// </summary>
    public sealed class SeveralOperations : BaseOperation
    {
        private readonly Queue<BaseOperation> _operations;

        public SeveralOperations(params BaseOperation[] operations)
        {
            _operations = new Queue<BaseOperation>(operations);
        }

        public override bool Step()
        {
            if (_operations.Count > 0 && _operations.Peek().Step())
            {
                _operations.Dequeue();
            }
            return _operations.Count == 0;
        }
    }

    /// <summary>
    /// Queue of operations run in order, one step per frame, from the next frame on.
    /// </summary>
    public sealed class OperationsManager : MonoSingleton<OperationsManager>
    {
        private readonly Queue<BaseOperation> _queue = new Queue<BaseOperation>();

        public void Add(Action action)
        {
            Add(new ActionOperation(action));
        }

        public void Add(BaseOperation operation)
        {
            _queue.Enqueue(operation);
        }

        private void Update()
        {
            if (_queue.Count > 0 && _queue.Peek().Step())
            {
                _queue.Dequeue();
            }
        }
    }
}
