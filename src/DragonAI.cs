/*
 * Drives a dragon toward an active target. Once the target first comes within 20 units, the dragon
 * stays engaged and faces it. It flies forward at 2 units/s while the target is farther than 9
 * units and triggers its attack animation when closer. EnableFire and DisableFire switch the fire
 * object on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragonAI : MonoBehaviour
{
    public GameObject target;
    bool isInRange;
    Animator anim;
    public GameObject DragonFire;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if(target.activeInHierarchy)
        {
             if(isInRange)
             {
                  transform.LookAt(target.transform);
                  if(Vector3.Distance(transform.position,target.transform.position) >9)
                  {
                     transform.Translate(Vector3.forward*Time.deltaTime*2.0f);
                     anim.SetTrigger("fly");
                  }
                  else
                  {
                      anim.SetTrigger("attack");
                  }
             }
             else if(Vector3.Distance(transform.position,target.transform.position) <20)
             {
                 // isInRange is never cleared, so the dragon keeps chasing even after the target
                 // moves beyond 20 units.
                 isInRange = true;
             }
        }
       

        
    }

    void EnableFire()
    {
        DragonFire.SetActive(true);
    }

    void DisableFire()
    {
        DragonFire.SetActive(false);
    }
}
