// Stand-in for the Unity engine's cameras, assets, animation and resource loading (UnityEngine). Nothing
// is drawn or played: each keeps what it was given, and Resources reads the files shipped in Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera: Size is half the visible height in world units, the width follows Screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public Vector3 WorldToViewportPoint(Vector3 worldPosition)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = worldPosition - transform.position;
            return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
        }
    }

    public class Material : Object {}

    public class Texture : Object {}

    public class TextAsset : Object
    {
        public string text;
    }

    public class AnimationClip : Object {}

    public enum AnimationBlendMode
    {
        Blend
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public AnimationBlendMode blendMode;
        public float speed = 1f;
        public float time;
        public float normalizedTime;
    }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> States = new Dictionary<string, AnimationState>();

        public AnimationClip clip;

        public AnimationState this[string clipName]
        {
            get
            {
                if (!States.TryGetValue(clipName, out AnimationState state))
                {
                    state = new AnimationState { clip = new AnimationClip { name = clipName } };
                    States[clipName] = state;
                }
                return state;
            }
        }

        public bool Play()
        {
            return clip != null;
        }

        public void Sample() {}
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public float alpha = 1f;
    }

    /// <summary>
    /// Loads what the game ships under Resources/ beside the program: text files as TextAsset, images as
    /// Texture, and prefabs (a .prefab file: one line per child, "name: Full.Component.Type, ...") as a
    /// new GameObject.
    /// </summary>
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            if (typeof(T) == typeof(TextAsset))
            {
                return new TextAsset { name = name, text = File.ReadAllText(file) } as T;
            }
            if (typeof(T) == typeof(Texture))
            {
                return new Texture { name = name } as T;
            }
            if (typeof(T) == typeof(GameObject))
            {
                return LoadPrefab(name, File.ReadAllLines(file)) as T;
            }
            return null;
        }

        private static GameObject LoadPrefab(string name, string[] lines)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            foreach (string line in lines.Where(l => l.Contains(':')))
            {
                string[] parts = line.Split(':');
                GameObject child = new GameObject(parts[0].Trim());
                child.transform.SetParent(root.transform, false);
                foreach (string typeName in parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
                    child.AddComponent(type);
                }
            }
            return root;
        }
    }
}
