/*
 * Door trigger. When the object tagged "Role" and named exactly "collider" enters, it plays a
 * sound chosen by this object's name and starts "openDoor" on the Animator of every entry in
 * Doors. On exit it plays the same sound and starts "closeDoor". Objects with any name other than
 * door and door1 to door4 play no sound but still animate.
 */
using System.Collections.Generic;
using UnityEngine;
using ETModel;

public class ObscureHidingDoor : MonoBehaviour
{
    public List<GameObject> Doors;
    void Start()
    {
        // Trigger mode is needed for the enter and exit callbacks below.
        if (GetComponent<Collider>()) GetComponent<Collider>().isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Both the tag and the exact name must match, so other tagged parts of the role do not
        // open the door.
        if (other.gameObject.CompareTag("Role") && other.gameObject.name == "collider")
        {
            // door and door3 play opendoor1; door1, door2 and door4 play opendoor2. The name
            // comparisons are exact and case-sensitive.
            if(this.gameObject.name == "door")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor1");
            }
            if (this.gameObject.name == "door1")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor2");
            }
            if (this.gameObject.name == "door2")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor2");
            }
            if (this.gameObject.name == "door3")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor1");
            }
            if (this.gameObject.name == "door4")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor2");
            }
            playAnim(true);
        }
    }
    void OnTriggerStay(Collider other)
    {

    }
    void OnTriggerExit(Collider other)
    {
        // Closing plays the same sound mapping as opening.
        if (other.gameObject.CompareTag("Role")&& other.gameObject.name == "collider")
        {
            if (this.gameObject.name == "door")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor1");
            }
            if (this.gameObject.name == "door1")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor2");
            }
            if (this.gameObject.name == "door2")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor2");
            }
            if (this.gameObject.name == "door3")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor1");
            }
            if (this.gameObject.name == "door4")
            {
                AudioComponent.Instance.PlayDoororZouLuValume("opendoor2");
            }
            playAnim(false);
        }
    }
    
    void playAnim(bool isOpen)
    {
        // An empty list does nothing. Each listed door is expected to carry an Animator with
        // openDoor and closeDoor states.
        if (Doors.Count > 0)
        {
            if (isOpen)
            {
                for (int i = 0; i < Doors.Count; i++)
                {
                    Doors[i].transform.GetComponent<Animator>().Play("openDoor");
                }
            }
            else
            {
                for (int i = 0; i < Doors.Count; i++)
                {
                    Doors[i].transform.GetComponent<Animator>().Play("closeDoor");
                }
            }
        }
       
    }

}
