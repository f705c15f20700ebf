/*
 * Sends AllowToBounce to each collider tagged "Boat" entering this trigger, if it has a receiver.
 */
using UnityEngine;

public class BorderLine : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Boat")
        {
            Debug.Log("!");
            other.SendMessage("AllowToBounce", SendMessageOptions.DontRequireReceiver);
        }
    }
}
