using System.Collections.Generic;
using MoreMountains.Tools;

namespace MiveVex.Manager
{
    /// <summary>
    /// Calls FixedUpdateByManager on every registered target once a fixed step. It lives across
    /// scenes, as its targets may, and drops targets that were destroyed.
    /// </summary>
    public class FixedUpdateManager : Singleton<FixedUpdateManager>
    {
        private readonly List<IFixedUpdateByManager> _targets = new List<IFixedUpdateByManager>();

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(this);
        }

        public void Add(IFixedUpdateByManager target)
        {
            if (!_targets.Contains(target))
            {
                _targets.Add(target);
            }
        }

        void FixedUpdate()
        {
            foreach (IFixedUpdateByManager target in _targets.ToArray())
            {
                if (target is UnityEngine.Object unityObject && unityObject == null)
                {
                    // Destroyed: the engine's == says so while the reference is still held.
                    _targets.Remove(target);
                    continue;
                }
                target.FixedUpdateByManager();
            }
        }
    }
}
