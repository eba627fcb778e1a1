/*
 * Subclasses the UnityCanvas drag handler, adding or overriding nothing.
 */
using UnityEngine;

public class DragHandler : UnityCanvas.DragHandler
{
    
}
