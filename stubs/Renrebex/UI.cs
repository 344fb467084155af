// Stand-in for the maker's shared UI framework (Renrebex.UI): atlas images, message buttons, localized
// labels, the cell scroll view and web image loading, small and working over the engine stand-in.
using System;
using System.Collections.Generic;
using Renrebex.Logic;
using Renrebex.Text.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace Renrebex.UI
{
    public class AtlasImage : Image
    {
        public string SpriteName { get; private set; }

        public void SetSpriteAndMaterialWithName(string spriteName)
        {
            SpriteName = spriteName;
            material = new Material { name = spriteName };
        }
    }

    /// <summary>
    /// A button whose click sends its MessageEvent (EventId, IntData0, UserActionData) to the active states.
    /// </summary>
    public class SequenceMessageEventActionButton : Selectable
    {
        public int EventId;
        public int IntData0;
        public object UserActionData;

        public bool Click()
        {
            if (!interactable || !gameObject.activeInHierarchy)
            {
                return false;
            }
            return Manager<SceneStateManager>.Instance.SendMessageEvent(new MessageEvent(EventId, IntData0, UserActionData));
        }
    }

    /// <summary>
    /// Sets the Text beside it from the localized strings.
    /// </summary>
    public class Localizer : MonoBehaviour
    {
        public string Key { get; private set; }

        public void Localize(string key, params object[] args)
        {
            Key = key;
            string text = L10n.GetText(key);
            GetText().text = args.Length == 0 ? text : string.Format(text, args);
        }

        public UnityEngine.UI.Text GetText()
        {
            return GetComponent<UnityEngine.UI.Text>() ?? gameObject.AddComponent<UnityEngine.UI.Text>();
        }
    }

    public class DraggableScrollRect : ScrollRect
    {
        private bool DragEnabled = true;

        public bool IsDragEnabled()
        {
            return DragEnabled;
        }

        public void SetDragEnabled(bool enabled)
        {
            DragEnabled = enabled;
        }
    }

    public abstract class AbstractCellData
    {
        public abstract Type CellControllerType { get; }

        public AbstractCellController CellControllerRef;
        public Action<AbstractCellData> OnSpawn;
        public Action<AbstractCellData> OnDespawn;
    }

    public class AbstractCellController : MonoBehaviour
    {
        public virtual void UpdateCell(AbstractCellData data) {}
    }

    /// <summary>
    /// A list of cells centred on TargetIndex. The cells within VisibleRadius of it are shown: each gets
    /// a controller of its CellControllerType under Content (OnSpawn), the others lose it (OnDespawn).
    /// </summary>
    public class ScrollViewController : MonoBehaviour
    {
        [SerializeField] private DraggableScrollRect ScrollRect;
        [SerializeField] private RectTransform Content;
        public int VisibleRadius = 1;
        public Action OnSnappingEnded;

        private readonly List<AbstractCellData> Cells = new List<AbstractCellData>();

        public int TargetIndex { get; private set; }
        public int Count { get { return Cells.Count; } }
        public AbstractCellData this[int index] { get { return Cells[index]; } }

        public ScrollRect GetScrollRect()
        {
            return ScrollRect;
        }

        public void Clear()
        {
            foreach (AbstractCellData cell in Cells)
            {
                Despawn(cell);
            }
            Cells.Clear();
            TargetIndex = 0;
        }

        public void Add(AbstractCellData cell)
        {
            Cells.Add(cell);
        }

        /// <summary>
        /// An index past the last cell centres on the last one.
        /// </summary>
        public void CenterOnCell(int index)
        {
            TargetIndex = Math.Min(index, Count - 1);
            RefreshView();
            ScrollRect.onValueChanged.Invoke(new Vector2(Count > 1 ? (float)TargetIndex / (Count - 1) : 0f, 0f));
        }

        public void CenterOnCell(AbstractCellData cell)
        {
            int index = Cells.IndexOf(cell);
            if (index >= 0)
            {
                CenterOnCell(index);
            }
        }

        public void CenterOnCellAnimated(int index, bool snap)
        {
            CenterOnCell(index);
            OnSnappingEnded?.Invoke();
        }

        public void CenterOnNonCellRectTransform(RectTransform target)
        {
            int index = Cells.FindIndex(c => target != null && c.CellControllerRef != null && target.IsChildOf(c.CellControllerRef.transform));
            if (index >= 0)
            {
                CenterOnCell(index);
            }
        }

        public void RefreshView()
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                AbstractCellData cell = Cells[i];
                if (Math.Abs(i - TargetIndex) > VisibleRadius)
                {
                    Despawn(cell);
                }
                else if (cell.CellControllerRef != null)
                {
                    cell.CellControllerRef.UpdateCell(cell);
                }
                else
                {
                    AbstractCellController controller = (AbstractCellController)EngineLoop.Create(cell.CellControllerType, null, Content);
                    controller.UpdateCell(cell);
                    cell.CellControllerRef = controller;
                    cell.OnSpawn?.Invoke(cell);
                }
            }
        }

        private void Despawn(AbstractCellData cell)
        {
            AbstractCellController controller = cell.CellControllerRef;
            if (controller == null)
            {
                return;
            }
            cell.CellControllerRef = null;
            cell.OnDespawn?.Invoke(cell);
            Destroy(controller.gameObject);
        }
    }

    public class CachedImage
    {
        public enum DownloadStatus
        {
            Failed
        }

        public string Url;
        public Texture Texture;

        public CachedImage(string url, Texture texture)
        {
            Url = url;
            Texture = texture;
        }
    }

    /// <summary>
    /// Web images: the picture server is a stand-in that serves what the host gave it; downloads are
    /// kept in a cache until UnloadTextures.
    /// </summary>
    public static class WebImageManager
    {
        private static readonly Dictionary<string, Texture> Served = new Dictionary<string, Texture>();
        private static readonly Dictionary<string, CachedImage> Cache = new Dictionary<string, CachedImage>();

        public static void Serve(string url, Texture texture)
        {
            Served[url] = texture;
        }

        public static CachedImage Download(string url)
        {
            if (!Cache.TryGetValue(url, out CachedImage image))
            {
                Served.TryGetValue(url, out Texture texture);
                image = new CachedImage(url, texture);
                if (texture != null)
                {
                    Cache[url] = image;
                }
            }
            return image;
        }

        public static void UnloadTextures()
        {
            Cache.Clear();
        }
    }

    /// <summary>
    /// Shows a texture from Resources at once, or from a URL when its download ends on the next frame.
    /// </summary>
    public class CommonImageLoader : MonoBehaviour
    {
        public Texture DefaultTexture;
        public Texture Texture { get; private set; }

        private readonly List<Action> PendingDownloads = new List<Action>();

        public void Load(string pathOrUrl, Action<CachedImage> onLoaded, Action<CachedImage, CachedImage.DownloadStatus> onError)
        {
            if (!pathOrUrl.Contains("://"))
            {
                CachedImage local = new CachedImage(pathOrUrl, Resources.Load<Texture>(pathOrUrl));
                Finish(local, onLoaded, onError, true);
                return;
            }
            PendingDownloads.Add(() => Finish(WebImageManager.Download(pathOrUrl), onLoaded, onError, false));
        }

        private void Finish(CachedImage image, Action<CachedImage> onLoaded, Action<CachedImage, CachedImage.DownloadStatus> onError, bool show)
        {
            if (image.Texture == null)
            {
                onError?.Invoke(image, CachedImage.DownloadStatus.Failed);
                return;
            }
            if (show)
            {
                Texture = image.Texture;
            }
            onLoaded?.Invoke(image);
        }

        private void Update()
        {
            Action[] downloads = PendingDownloads.ToArray();
            PendingDownloads.Clear();
            foreach (Action download in downloads)
            {
                download();
            }
        }

        public void SetDefaultTexture()
        {
            Texture = DefaultTexture;
        }

        public void SetTextureFromCachedImage(Texture texture)
        {
            Texture = texture;
        }
    }
}
