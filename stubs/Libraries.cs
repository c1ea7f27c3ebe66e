// Stand-ins for the outside libraries: TextMeshPro's text (TMPro), the SG object pool (SG), Fabric
// Answers analytics (written through Debug.Log) and the Facebook SDK (its start and app activation).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text;
    }
}

namespace SG
{
    /// <summary>Pools the prefabs that Resources.Load gives by name.</summary>
    public class ResourceManager
    {
        public static ResourceManager Instance { get; } = new ResourceManager();
        private readonly Dictionary<string, Stack<GameObject>> _pools = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> _names = new Dictionary<GameObject, string>();

        public GameObject GetObjectFromPool(string name)
        {
            if (_pools.TryGetValue(name, out Stack<GameObject> pool) && pool.Count > 0)
            {
                GameObject pooled = pool.Pop();
                pooled.SetActive(true);
                return pooled;
            }
            GameObject made = Object.Instantiate((GameObject)Resources.Load(name));
            _names[made] = name;
            return made;
        }

        public void ReturnObjectToPool(GameObject gameObject)
        {
            gameObject.SetActive(false);
            string name = _names[gameObject];
            if (!_pools.ContainsKey(name)) _pools[name] = new Stack<GameObject>();
            _pools[name].Push(gameObject);
        }
    }
}

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            string attributes = customAttributes == null ? "" : " " + string.Join(", ", customAttributes.Select(a => a.Key + "=" + a.Value));
            Debug.Log("Answers: " + eventName + attributes);
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            Debug.Log("FB: initialised");
            onInitComplete();
        }

        public static void ActivateApp() { Debug.Log("FB: app activated"); }
    }
}
