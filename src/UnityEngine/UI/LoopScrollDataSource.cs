using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Used to replace Messages "ScrollCellIndex" and "ScrollCellContent" from 
    /// the focused container of LoopScrollRect.
    /// </summary>
    public abstract class LoopScrollDataSource
    {
        /// <summary>
        /// Fills the cell at transform with the data for item idx.
        /// </summary>
        public abstract void ProvideData(Transform transform, int idx);
    }

    /// <summary>
    /// a default implementation of LoopScrollDataSource
    ///   replace SendMessage("ScrollCellIndex", idx);
    /// </summary>
    public class LoopScrollSendIndexSource : LoopScrollDataSource
    {
        /// <summary>
        /// The private constructor makes the shared Instance the only one.
        /// </summary>
        private LoopScrollSendIndexSource()
        {
        }

        public static readonly LoopScrollSendIndexSource Instance = new LoopScrollSendIndexSource();

        public override void ProvideData(Transform transform, int idx)
        {
            // SendMessage calls ScrollCellIndex on every component of the cell's GameObject. Unity
            // logs an error if none of them defines it.
            transform.SendMessage("ScrollCellIndex", idx);
        }
    }

    /// <summary>
    /// an example implement, replace SendMessage("ScrollCellContent", objectsToFill[idx])
    /// </summary>
    /// <typeparam name="T">Content Type</typeparam>
    public class LoopScrollArraySource<T> : LoopScrollDataSource
    {
        private T[] objectsToFill;

        public LoopScrollArraySource(T[] objectsToFill)
        {
            // The array is kept by reference, so element changes show on the next fill. idx must
            // be within its length.
            this.objectsToFill = objectsToFill;
        }

        public override void ProvideData(Transform transform, int idx)
        {
            transform.SendMessage("ScrollCellContent", objectsToFill[idx]);
        }
    }
}
