// Stand-in for UnityEngine.Animator and the legacy Animation component (Unity engine): parameters are kept, nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => parameters[name] = value ? 1f : 0f;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v != 0f;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = 1f;
        public void Rebind() => parameters.Clear();
    }

    public partial class Animation : Behaviour
    {
        /// <summary>
        /// An empty body; Unity's legacy Animation fades in the named clip over 0.3 seconds.
        /// </summary>
        public void CrossFade(string animation) { }
    }
}
