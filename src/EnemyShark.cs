/*
 * Swims a shark around a loop of waypoints, the children of path in order, starting at
 * startingPoint. Update faces the current waypoint and moves forward at 1.5 units/s. Entering any
 * waypoint-tagged trigger advances to the next waypoint, wrapping to the first after the last.
 * GetDamage kills it at once, scoring only the first time.
 */
using UnityEngine;

public class EnemyShark : MonoBehaviour
{
    public Transform path;
    public int startingPoint;
    public GameObject AddText;

    private Transform[] points;
    private int counter;
    public Transform target;
    bool isDead;
    float health = 100;
    // Start is called before the first frame update
    void Start()
    {
        GetPathChild();
        // startingPoint must be below the path's child count, or this indexing throws.
        target = points[startingPoint];
        counter = startingPoint;
    }

    void GetPathChild()
    {
        points = new Transform[path.childCount];
        for (int i = 0; i < path.childCount; i++)
        {
            points[i] = path.GetChild(i);
            
        }
    }
    // Update is called once per frame
    void Update()
    {
        transform.LookAt(target.position);
        transform.Translate(Vector3.forward*Time.deltaTime*1.5f);
    }

     void OnTriggerEnter(Collider other) 
    {
        if(other.CompareTag("waypoint"))
        {
            counter++;
            if(counter == points.Length)
            {
                counter = 0;
            }
            target = points[counter];
        }
    }

    void EndRun()
    {
        GetComponent<Animator>().SetBool("isRun",false);
    }

    public void GetDamage()
    {
       
      Death();
    }

    void Death()
    {
        // isDead lets only the first hit add 100 score and advance the sub-objective; the body
        // stays for 1.5 s.
        if(!isDead)
        {
          PlayerPrefs.SetInt("score",PlayerPrefs.GetInt("score")+100);
          AddText.SetActive(true);
          Invoke("DisableText",1.3f);
          isDead = true;
          GameManager.instance.updateSubObjective();
          Destroy(gameObject,1.5f);
        }
        
    }

     void DisableText()
    {
        AddText.SetActive(false);
    }
}
