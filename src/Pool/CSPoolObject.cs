using UnityEngine;

namespace Renrebex.ColorSwitch.Pool
{
    /// <summary>
    /// Object kept by a pool: hidden while pushed, shown again when popped.
    /// </summary>
    public class CSPoolObject : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        internal virtual void OnPoolPush()
        {
            gameObject.SetActive(false);
        }

        internal virtual void OnPoolPop()
        {
            gameObject.SetActive(true);
        }
    }
}
