/*
 * On Start, shows a random subset of the children and scatters each shown child within
 * spreadRadius on the local XZ plane, keeping its height.
 */
using UnityEngine;

public class MeteorStormRandomizer : MonoBehaviour
{
    [Header("Spread Settings")]
    public float spreadRadius = 5f;

    [Header("Count Settings")]
    public int minMeteors = 4;

    void Start()
    {
        int childCount = transform.childCount;
        // The int overload of Random.Range excludes its maximum, so the count runs from minMeteors
        // to childCount inclusive; with 4 and 6 children, it is 4, 5 or 6.
        int activeCount = Random.Range(minMeteors, childCount + 1);

        // Shuffle children to randomize which ones get activated
        Transform[] children = new Transform[childCount];
        for (int i = 0; i < childCount; i++)
            children[i] = transform.GetChild(i);

        // Fisher–Yates shuffle: after it, the first activeCount entries are a random choice of
        // children.
        for (int i = childCount - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            (children[i], children[j]) = (children[j], children[i]);
        }

        for (int i = 0; i < childCount; i++)
        {
            bool active = i < activeCount;
            children[i].gameObject.SetActive(active);

            if (active)
            {
                // The circle's x goes to local x and its y goes to local z.
                Vector2 spread = Random.insideUnitCircle * spreadRadius;
                children[i].localPosition = new Vector3(spread.x, children[i].localPosition.y, spread.y);
            }
        }
    }
}
