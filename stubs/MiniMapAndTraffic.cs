// Stand-ins for two outside assets: the minimap's item (bl_MiniMapItem), whose icon is this
// component, hidden by switching it off, and the traffic system's car (TSSimpleCar), which only
// keeps whether it has crashed.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    public void HideItem() => enabled = false;
}

public class TSSimpleCar : MonoBehaviour
{
    public bool crashed;
}
