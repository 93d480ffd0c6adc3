using UnityEngine;
using UnityEngine.UI;
public class DragonHealth : MonoBehaviour
{
    /// <summary>
    /// Health is kept on a 0–100 scale so the bar can be reduced by damage / 100; for example, 20
    /// damage removes 0.2.
    /// </summary>
    [Range(0,100)]
    public float health;    
    public Image healthbar;
    public GameObject ShowupText;
    private bool isDead;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void GetDamage(float damage)
    {
        health -= damage;
        healthbar.fillAmount -= damage/100;
        // isDead keeps later hits in the same frame, before Destroy takes effect, from scoring again.
        if(health<=0 && !isDead)
        {
            isDead = true;
            PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score")+100);
            GetComponent<bl_MiniMapItem>().HideItem();
            Destroy(gameObject);
            GameManager.instance.updateSubObjective();
        }
    }

    void DisableText()
    {
       ShowupText.SetActive(false);
    }
}
