/*
 * Breaks a barrel apart: Destroy hands every child rigidbody and its own to physics, shows the
 * inner fire and removes both after three seconds.
 */
using UnityEngine;

public class Barrels : MonoBehaviour
{
   public GameObject InsideFire;
   
   
   private Rigidbody[] rb;
    void Start()
    {
        rb = GetComponentsInChildren<Rigidbody>();
        
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Destroy()
    {
        foreach (var item in rb)
        {
            item.isKinematic = false;
        }
       GetComponent<Rigidbody>().isKinematic = false; 
       InsideFire.SetActive(true);
       Destroy(InsideFire, 3f);
       Destroy(gameObject,3f);
       // Runs at 2.1 s, before the 3 s Destroy removes this object, to advance the sub-objective.
       Invoke("DelayUpdate",2.1f);
       

    }
    
    void DelayUpdate()
    {
        GameManager.instance.updateSubObjective();
    }
}
