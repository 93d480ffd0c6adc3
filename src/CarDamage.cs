/*
 * Tracks a car's health and wrecks it the first time it reaches zero. It spawns a blast, hides its
 * minimap item, plays its animation, swaps in the destroyed material, lets child parts fall under
 * physics and destroys it after 1.6 s. Non-environment cars also add 100 to the saved score, show
 * a popup and advance GameManager's sub-objective.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class CarDamage : MonoBehaviour
{
    public GameObject originalCar;
    public GameObject damageCar;
    public GameObject ShowupText;
    public float health = 20f;
    public GameObject blast;
    public MeshRenderer[] carMesh;
    public Material destoryedMaterial;
    public bool forEnvironment;
    private BoxCollider[] bxc;
    private Rigidbody[] rb;
    private bool dead;

    void Start()
    {
        bxc = transform.GetComponentsInChildren<BoxCollider>();
        rb = transform.GetComponentsInChildren<Rigidbody>();

    }


    public void ReduceCarHealth(float damage)
    {
        health -= damage;
        // dead makes hits after zero do nothing more, though health keeps dropping below zero.
        if (health <= 0 && !dead)
        {
            dead = true;
            GameObject hitEffect = Instantiate(blast, transform.position, transform.rotation);
            if(GetComponentInParent<bl_MiniMapItem>())
            GetComponentInParent<bl_MiniMapItem>().HideItem();
            Destroy(hitEffect, 2.0f);
            GetComponent<Animation>().Play();
            ChangeTexture();
            // Moves this car's parent to the scene root, cutting it loose from whatever held it.
            transform.parent.parent = null;
            // Enemy-tagged cars advance the sub-objective here and other mission cars below, once
            // each; environment cars leave it alone.
            if(tag=="Enemy")
            {
                GameManager.instance.updateSubObjective();
            }
           
            StartCoroutine(Wait());
            if(!forEnvironment)
            {
            PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score")+100);
            ShowupText.SetActive(true);
            }
            // Hides the popup at 1.2 s, before the 1.6 s destruction.
            Invoke("DisableText",1.2f);
            if(tag!="Enemy" && !forEnvironment)
            GameManager.instance.updateSubObjective();
        }
    }

     IEnumerator Wait()
    {
        yield return new WaitForSeconds(4.0f);
        GameManager.instance.updateSubObjective();
    }

        
    void DisableText()
    {
         ShowupText.SetActive(false);
    }

    /// <summary>
    /// Besides the material swap, this enables child box colliders and makes child rigidbodies
    /// dynamic, so the wreck falls apart.
    /// </summary>
    void ChangeTexture()
    {
        foreach (var item in bxc)
        {
             item.enabled = true;
        }

        foreach (var item in rb)
        {
           item.isKinematic = false;
        }

        foreach (var item in carMesh)
        {
            item.material = destoryedMaterial;
        }
     
        Destroy(this.gameObject, 1.6f);
      
    }

    void TimeSet()
    {
        Time.timeScale = 1.0f;
    }
    
   

}
