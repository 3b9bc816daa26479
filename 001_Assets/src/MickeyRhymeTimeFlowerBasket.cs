/*
 * Places copies of a template object into a fixed series of slot transforms, one copy per call,
 * filling the slots in array order and resetting each copy to its slot's pose.
 */
using UnityEngine;

public class MickeyRhymeTimeFlowerBasket : MonoBehaviour
{
    public Transform[] FlowerSlots;
    int m_NextFlowerSlot;

    void Start()
    {
        m_NextFlowerSlot = 0;
    }

    public void AddFlower(GameObject Template)
    {
        // Once every slot holds a flower, further calls do nothing, so no slot is ever
        // overwritten.
        if (m_NextFlowerSlot >= FlowerSlots.Length)
        {
            return;
        }
        Transform slot = FlowerSlots[m_NextFlowerSlot];
        GameObject newFlower = Instantiate(Template);
        newFlower.transform.parent = slot;
        newFlower.transform.localPosition = Vector3.zero;
        newFlower.transform.localRotation = Quaternion.identity;
        newFlower.transform.localScale = Vector3.one;
        newFlower.SetActive(true);
        m_NextFlowerSlot++;
    }
}
