using UnityEngine;

public class GunAttributes : MonoBehaviour 
{

	public int gunNumb=1;

	public bool locked=true; 
	public float price = 2;
	// Use this for initialization
	void Awake () 
	{

		// Gun 1 is never unlocked from saved data; its lock state comes only from the Inspector.
		if(gunNumb!=1) 
		{
			if (PlayerPrefs.GetInt ("Gun" + gunNumb) == 1) 
			{
				
				locked = false;
			}
		}
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
