/*
 * Fades the listed objects out while a "Role"-tagged collider is inside this trigger, and fades
 * them back in otherwise. Alpha moves by 0.04 each frame between 0 and 1. playerInside is static,
 * so every instance reads the same flag: entering any instance's trigger fades the objects of all
 * instances, and leaving any trigger clears the flag for all. Only materials that use the two
 * named shaders change.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObscureHiding : MonoBehaviour
{
    /// <summary>
    /// Starts fully visible, and RoofShow returns early at 1, so no material is written until the
    /// first fade-out.
    /// </summary>
    private float _alphaValue = 1;
    public List<GameObject> TagToNameScenceCollider;
    public static bool playerInside = false;
    void Start()
    {
        // Forcing trigger mode makes the OnTrigger callbacks fire instead of blocking the role.
        if (GetComponent<Collider>()) GetComponent<Collider>().isTrigger = true;
    }

    void Update()
    {
        if (playerInside)
        {
            RoofHide();
        }
        else
        {
            RoofShow();
        }
    }
    
    // 物体渐隐
    public void RoofHide()
    {
        // Fading from 1 to 0 takes about 25 frames. Once alpha reaches 0, the method returns
        // before touching the materials, so a finished fade costs no material writes.
        if(_alphaValue > 0)
        {
            _alphaValue -= 0.04f;
            if(_alphaValue<0)
            {
                _alphaValue = 0.0f;
            }
        }
        else
        {
            return;
        }

        foreach(var item in TagToNameScenceCollider)
        {
            //  支持两种shader材质才透明
            //  支持材质 1.Universal Render Pipeline/Lit 2.Shader Graphs/_AlphaTest
            Material[] materials = item.GetComponent<MeshRenderer>().materials;

            for(int i = 0;i< materials.Length; i++)
            {
                // Shader Graphs/_AlphaTest takes alpha from the _AlphaScale float. Universal
                // Render Pipeline/Lit takes it from the alpha channel of _BaseColor.
                if(materials[i].shader.name  == "Shader Graphs/_AlphaTest")
                {
                    materials[i].SetFloat("_AlphaScale", _alphaValue);
                }

                if(materials[i].shader.name == "Universal Render Pipeline/Lit")
                {
                    Color color = materials[i].GetColor("_BaseColor");
                    color.a = _alphaValue;
                    materials[i].SetColor("_BaseColor", color);
                }
            }
        }
    }
    
    // 物体渐显
    public void RoofShow()
    {
        if (_alphaValue < 1)
        {
            _alphaValue += 0.04f;
            if(_alphaValue>1)
            {
                _alphaValue = 1;
            }
        }
        else
        {
            return;
        }

        foreach (var item in TagToNameScenceCollider)
        {
            //  支持两种shader材质才透明
            //  支持材质 1.Universal Render Pipeline/Lit 2.Shader Graphs/_AlphaTest
            Material[] materials = item.GetComponent<MeshRenderer>().materials;

            for (int i = 0; i < materials.Length; i++)
            {
                if (materials[i].shader.name == "Shader Graphs/_AlphaTest")
                {
                    materials[i].SetFloat("_AlphaScale", _alphaValue);
                }

                if (materials[i].shader.name == "Universal Render Pipeline/Lit")
                {
                    Color color = materials[i].GetColor("_BaseColor");
                    color.a = _alphaValue;
                    materials[i].SetColor("_BaseColor", color);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Role"))
        {
            playerInside = true;
        }
    }
    /// <summary>
    /// Stay sets the flag again on every physics step, so it becomes true again while the role is
    /// still inside, even if another instance's exit cleared it.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Role"))
        {
            playerInside = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Role"))
        {
            Debug.Log("Player leaves the room");
            playerInside = false;
        }
    }

}
