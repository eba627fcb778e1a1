/*
 * Runs the base scroll rect setup, then adds items Item 0 through Item 4.
 */
using UnityEngine;

public class DragScrollRect : UnityCanvas.DragScrollRect
{
    public override void Start()
    {
        base.Start();
        for (int i=0; i<5; ++i)
        {
            base.addItem($"Item {i}");
        }
    }
}
