/*
 * Releases the display render texture's memory on every fixed physics step.
 */
using UnityEngine;

public class ModelCamera : MonoBehaviour
{
    public RenderTexture display;

    private void FixedUpdate()
    {
        display.Release();
    }
}
