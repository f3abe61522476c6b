using UnityEngine;

/***Sets up all the variables for each gun used when the gun in the store is equiped***/
/***The order of the variables is not the same as in the store***/
/***No updates happen here, its all called from shop - gun changes***/
/***This script is needed to imbed specific crosshairs into each gun when the gun is purchased - the other way didnt work fully***/
/***This also allows me to effectively put bonuses in a single script and allows all the script to have the same variables so I can edit different gun variables***/
/***Overall makes code cleaner***/
public class GunInstance : MonoBehaviour
{
    /***Sets up namesd used in game - for functionality + UI purposes***/
    public string gunName;

    /**Sets up the base variables that are not effected by chanhing stats***/
    public bool holdToFire;
    public int baseMaxAmmo;
    public int maxAmmo;
    public int ammo;
    public int baseDamage;
    public float baseShotDelay;
    public float shotDelay;
    public float baseSpread;
    public float spread;
    public float baseReloadSpeed;
    public float reloadSpeed;
    public float damage;
    /***Imports the crosshair for each gun***/
    public Sprite crossHair;
    /***Handles the distance from the mouse***/
    public Vector2 distanceFromMouse;
    /***Handles items offered in the store***/
    public ShopItemsSO[] gunCommonShopItems;
    public ShopItemsSO[] gunRareShopItems;

    /***Allows the guns to have their stats changed from other scripts***/
    private void Awake()
    {
        // The base values are copied into the working stats, so later changes can be undone back
        // to the base.
        damage = baseDamage;
        maxAmmo = baseMaxAmmo;
        // A gun starts with a full magazine.
        ammo = maxAmmo;
        shotDelay = baseShotDelay;
        spread = baseSpread;
        reloadSpeed = baseReloadSpeed;
    }
}
