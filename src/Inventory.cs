/*
 * Subclasses the UnityCanvas inventory, adding or overriding nothing.
 */
using UnityEngine;

public class Inventory : UnityCanvas.Inventory
{
    
}
