/*
 * Stands in for the UnityCanvas plug-in. FileDialog stands in for the system's file dialog: it
 * prints a prompt naming the extensions and reads the chosen path as the next line of input (an
 * empty line is a cancel and gives ""). DragScrollRect keeps a list of text items under its
 * content. DragHandler, DraggableItem, Inventory and Slot are the bases the game's scripts derive
 * from; headless there is no dragging, so they add nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCanvas
{
    public static class FileDialog
    {
        public static string GetImagePath(string ext)
        {
            return getPath("an image", ext);
        }

        public static string GetMusicPath(string ext)
        {
            return getPath("a music", ext);
        }

        public static string GetVideoPath(string ext)
        {
            return getPath("a video", ext);
        }

        private static string getPath(string kind, string ext)
        {
            Console.WriteLine($"Choose {kind} file ({ext}):");
            return Console.In.ReadLine() ?? "";
        }
    }

    public class DragScrollRect : MonoBehaviour
    {
        public Transform content;

        public virtual void Start()
        {
            // Without a content object set, the items go directly under the scroll rect.
            if (content == null) content = transform;
        }

        public void addItem(string text)
        {
            var item = new GameObject(text);
            item.AddComponent<Text>().text = text;
            item.transform.SetParent(content, false);
        }
    }

    public class DragHandler : MonoBehaviour { }

    public class DraggableItem : MonoBehaviour { }

    public class Inventory : MonoBehaviour { }

    public class Slot : MonoBehaviour { }
}
