/*
 * Every LateUpdate, lines the objects up along local x and centres the row on the parent's origin.
 * Each object's width comes from its UIWidget (0 without one), and the gap after it comes from
 * distance (0 past the array's end).
 */
using UnityEngine;

/// <summary>
/// Lays objects out in a row centred on this object: each takes its widget width, followed by its
/// distance.
/// </summary>
public class ObjectHorizontalPositioner : MonoBehaviour
{
    public GameObject[] objects;
    public int[] distance;

    private void LateUpdate()
    {
        ForceUpdate();
    }

    public void ForceUpdate()
    {
        if (objects == null)
        {
            return;
        }
        float total = 0f;
        for (int i = 0; i < objects.Length; i++)
        {
            total += Width(i) + Distance(i);
        }
        // The trailing distance also counts in the total. Widths 100 and 50 with distances 10 and
        // 20 give a total of 180, so x starts at -90 and the centres land at -40 and 45.
        float x = -total / 2f;
        for (int i = 0; i < objects.Length; i++)
        {
            float w = Width(i);
            Vector3 pos = objects[i].transform.localPosition;
            pos.x = x + w / 2f;
            objects[i].transform.localPosition = pos;
            x += w + Distance(i);
        }
    }

    private float Width(int i)
    {
        UIWidget widget = objects[i].GetComponent<UIWidget>();
        return widget != null ? widget.width : 0f;
    }

    private int Distance(int i)
    {
        return distance != null && i < distance.Length ? distance[i] : 0;
    }
}
