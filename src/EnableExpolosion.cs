using UnityEngine;

/// <summary>
/// Spawns an explosion effect at this object's position and removes it after 1.5 s.
/// </summary>
public class EnableExpolosion : MonoBehaviour
{
   public GameObject Explosion;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void EnableBlast()
    {
      GameObject g =  Instantiate(Explosion,transform.position,transform.rotation);
      Destroy(g,1.5f);
    }
}
