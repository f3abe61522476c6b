using UnityEngine;

/***An item offered in the store***/
public class ShopItemsSO : ScriptableObject
{
}
