// Stand-in for UnityEngine.Jobs / Unity.Jobs (transform jobs; Unity engine): Schedule runs the job inline over the transforms.
namespace Unity.Jobs
{
    public struct JobHandle
    {
        public void Complete() { }
    }
}

namespace UnityEngine.Jobs
{
    public struct TransformAccess
    {
        readonly Transform t;
        internal TransformAccess(Transform t) { this.t = t; }
        public Vector3 position { get => t.position; set => t.position = value; }
    }

    public struct TransformAccessArray : System.IDisposable
    {
        internal Transform[] transforms;
        public TransformAccessArray(Transform[] transforms) { this.transforms = (Transform[])transforms.Clone(); }
        public void Dispose() => transforms = null;
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static class IJobParallelForTransformExtensions
    {
        /// <summary>
        /// Runs Execute for every index inline, in order, on the calling thread before returning,
        /// so Complete has nothing left to do; Unity runs the job on worker threads and finishes it
        /// at Complete.
        /// </summary>
        public static Unity.Jobs.JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms) where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.transforms.Length; i++)
                jobData.Execute(i, new TransformAccess(transforms.transforms[i]));
            return default;
        }
    }
}
