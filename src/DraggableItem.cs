/*
 * Subclasses the UnityCanvas draggable item, adding or overriding nothing.
 */
using UnityEngine;

public class DraggableItem : UnityCanvas.DraggableItem
{
    
}
