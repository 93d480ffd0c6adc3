/*
 * Runs an enemy gunner that, while the target is in range, turns toward it, may walk closer, and
 * fires two bullets on a timer with a separate timer for gun sound. ReduceEnemyHealth feeds the
 * slider. At zero it adds score, hides the canvas, advances the sub-objective, plays death effects
 * and destroys the enemy after 2 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyShooter : MonoBehaviour
{
    [Range(0, 150)]
    public float enemyHealth = 150;
    public bool lockToY = true;
    public bool isMoveable;
    public Transform[] bulletSpawnLocation;

    public Transform target;
    public GameObject bullet;
    public float fireRate;
    public float fireRateSound;
    public float gunReloadTime = 5.0f;
    /// <summary>
    /// This is compared with squared distance, so a 20-unit reach needs maxRange 400.
    /// </summary>
    public float maxRange;
    public int score = 100;

    public AudioClip gunSound;
    public Slider healthSlider;
    public GameObject mainCanvas;
    public GameObject blast;
    public GameObject ShowupText;
    public Animator anime;
    private float nextFireTime;
    private float nextFireTimeSound;
    private float reloadTime;

    private AudioSource audioSource;
    private Vector3 playerPos;

    private bool isInRange;
    private bool dead;
    private bool triggerAnime = true;
    private bool reloaded = true;
    bool startFire;
    int index;
    
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        if(GetComponent<Animator>())
        {
            anime = GetComponent<Animator>();
            anime.SetBool("Shoot", true);
        }
       
     
        
        // After 7 s the Shoot bool is cleared, but Update sets it again every frame while the
        // target is in range.
        Invoke("StopMovement",7);
        
    }




    /// <summary>
    /// Replaces root motion by moving forward at the animator's WalkSpeed per second.
    /// </summary>
    void OnAnimatorMove()
    {
        if(anime)
            transform.position += transform.forward * anime.GetFloat("WalkSpeed") * Time.deltaTime;
    
    }


  

    // Update is called once per frame
    void Update()
    {
        playerPos = target.position - transform.position;
        if (playerPos.sqrMagnitude < maxRange)
        {
            isInRange = true;
            
        }
        else
        {
            isInRange = false;
        }
        
        // Out of range or dead, the enemy neither turns, moves nor fires.
        if(!isInRange || dead)
        {
            return;
        }
        
        


        



        if (isInRange)
        {
            if(anime)
            anime.SetBool("Shoot", true);

        }

        else if (!isInRange)
        {
            if(anime)
            anime.SetBool("Shoot", false);
        }
        
        mainCanvas.transform.LookAt(target);

        transform.LookAt(target);

        if(isMoveable)
        {
            // 25 is 5 units squared: the enemy closes in until 5 units away, then switches its
            // Fire animation on.
            if (playerPos.sqrMagnitude > 25)
            {
                transform.Translate(Vector3.forward * 1.1f * Time.deltaTime);
                anime.SetBool("Fire", false);
            }
            else
            {
                anime.SetBool("Fire", true);
            }
        }
        

        // Keeps only yaw, so aiming at a target above or below doesn't tilt the body.
        if (lockToY)
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

        // Needs at least two spawn points, and both aim at the target.
        bulletSpawnLocation[0].LookAt(target);
        bulletSpawnLocation[1].LookAt(target);

        // Firing sets nextFireTime to now plus fireRate, and the test adds fireRate again, so
        // shots come about 2×fireRate apart: with 0.5, a shot at t and the next after t+1.
        if (Time.time > nextFireTime + fireRate)
        {
            nextFireTime = Time.time;
            Instantiate(bullet, bulletSpawnLocation[0].position, bulletSpawnLocation[0].rotation);
            Instantiate(bullet, bulletSpawnLocation[1].position, bulletSpawnLocation[1].rotation);
            nextFireTime += fireRate;
        }
        // Same scheme on its own timer, so gun sounds play about 2×fireRateSound apart,
        // independent of the bullets.
        if (Time.time > nextFireTimeSound + fireRateSound)
        {
            nextFireTimeSound = Time.time;
            if(audioSource)
            audioSource.PlayOneShot(gunSound);
            nextFireTimeSound += fireRateSound;
        }

        // StartAnimation runs once, and StopAnimation on death sets triggerAnime again.
        if (triggerAnime)
        {
            triggerAnime = false;
            StartAnimation();
        }
    }

    public void ReduceEnemyHealth(float damage)
    {
        enemyHealth -= damage;
        healthSlider.value = enemyHealth;

        // dead makes score and death run once, even if hits keep arriving during the 2 s before
        // removal.
        if (enemyHealth <= 0 && !dead)
        {
            dead = true;
            StopAnimation();
            AddScore();
            mainCanvas.SetActive(false);
            Death();
        }
            
    }

    void Death()
    {
          transform.parent = null;
          GameManager.instance.updateSubObjective();

          if(anime)
          anime.SetTrigger("Dead");
          if(blast)
          {
          GameObject g = Instantiate(blast,transform.position,transform.rotation);
          Destroy(g,2.0f);
          }
          Destroy(gameObject, 2);
    }

    void AddScore()
    {
        PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score")+score);
        ShowupText.SetActive(true);
        Invoke("DisableText",2.0f);
    }
    void StartAnimation()
    {

        startFire = true;
    }

    void StopAnimation()
    {
            
        startFire = false;
            triggerAnime = true;
    }

    void StopMovement()
    {
        if(anime)
        anime.SetBool("Shoot", false);
    }

    void DisableText()
    {
      ShowupText.SetActive(false);
    }
    
   
}
