/*
 * Shared helpers for panels that hold lists of named child items: they add and remove children by
 * name and set each container's height to fit its children, so scroll views cover the whole list.
 * Removal runs as a coroutine because Unity destroys objects only at the end of the frame, and
 * sizes must be measured after that.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ModeGamePanel : MonoBehaviour
{
    public GameObject addItem(GameObject container, GameObject prefab, float spacing_y, string name, params GameObject[] containers_to_modify_size)
    {
        // worldPositionStays false keeps the prefab's local layout under the new parent.
        GameObject item = Instantiate(prefab, container.transform, false);
        item.name = name;
        // The container is measured after the instantiate, so the new child is counted.
        modifyContainerSize(container, spacing_y);
        foreach (var obj in containers_to_modify_size)
        {
            modifyContainerSize(obj, spacing_y);
        }
        return item;
    }

    // Remove an item with its name
    public void removeItem(GameObject container, string name, float spacing_y, params GameObject[] containers_to_modify_size)
    {
        StartCoroutine(removeItemCoroutine(container, name, spacing_y, containers_to_modify_size));
    }

    private IEnumerator removeItemCoroutine(GameObject container, string name, float spacing_y, params GameObject[] containers_to_modify_size)
    {
        // transform.Find matches a direct child's name, so when two items share a name only the
        // first is removed.
        Destroy(container.transform.Find(name).gameObject);
        // Waiting one frame lets the destroy finish; measured earlier, the removed child would
        // still be counted.
        yield return null;
        modifyContainerSize(container, spacing_y);
        foreach (var obj in containers_to_modify_size)
        {
            modifyContainerSize(obj, spacing_y);
        }
    }

    public void modifyContainerSize(GameObject container, float cell_y, float spacing_y)
    {
        // Get how many children it has
        int children_count = container.transform.childCount;
        RectTransform container_rect = container.GetComponent<RectTransform>();
        // ScrollView/Viewport/Content
        container_rect.sizeDelta = new Vector2(container_rect.sizeDelta.x, (cell_y + spacing_y) * children_count);
    }

    public void modifyContainerSize(GameObject container, float spacing_y)
    {
        // 调整游戏节点容器的大小
        RectTransform container_rect = container.GetComponent<RectTransform>();
        float size_y = 0;
        // Children's own heights are summed with one spacing each: heights 100 and 150 with
        // spacing 10 give 270.
        for (int i = 0; i < container_rect.childCount; i++)
        {
            size_y += container_rect.GetChild(i).GetComponent<RectTransform>().sizeDelta.y;
            size_y += spacing_y;
        }
        container_rect.sizeDelta = new Vector2(container_rect.sizeDelta.x, size_y);
    }

    // Format an array like [a, b, c]
    public string enumArrayToString(System.Array array)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("[");
        int array_length = array.Length;
        // An empty array gives "[]"; otherwise the last element is appended without a trailing
        // comma.
        if (array_length > 0)
        {
            for (int i = 0; i < array_length - 1; i++)
            {
                sb.Append(string.Format("{0}, ", array.GetValue(i)));
            }
            sb.Append(string.Format("{0}", array.GetValue(array_length - 1)));
        }
        sb.Append("]");
        return sb.ToString();
    }

    public void removeChildren(Transform parent)
    {
        int children_count = parent.childCount;
        // Destroy is deferred, so childCount and the indexes stay the same through the loop.
        for (int i = 0; i < children_count; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }
    public void removeChildren(GameObject parent)
    {
        removeChildren(parent.transform);
    }

}
