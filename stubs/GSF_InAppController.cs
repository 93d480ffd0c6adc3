// Stand-in for the in-app billing controller: every purchase and restore is logged and answered
// unpaid. Only a test's own call sets paid; then product 0 removes the ads and products 1 and 2
// unlock the gun on show, as a finished purchase would.
using UnityEngine;

public class GSF_InAppController
{
    public static readonly GSF_InAppController Instance = new GSF_InAppController();

    /// <summary>Set by tests alone.</summary>
    public bool paid;

    public void BuyInAppProduct(int productIndex)
    {
        Debug.Log("In-app: product " + productIndex + (paid ? " paid" : " not paid"));
        if (!paid) return;
        if (productIndex == 0) PlayerPrefs.SetInt("RemoveAds", 1);
        else Object.FindObjectOfType<GunSelection>().UnlockGunViaMoney();
    }

    public void RestorePurchases()
    {
        Debug.Log("In-app: restore purchases");
        BuyInAppProduct(0);
    }
}
