/*
 * Describes the purchasable gem sets: GemInfo holds one store product's id, name, amount and
 * prices, and ShopData is a component whose gems list is read from the ShopData prefab.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//--------------------------------
// gem
//--------------------------------
[Serializable]
public class GemInfo
{
	public string	productId;
	public string	name;
	public int	    quantity;
	public int	    price = int.MaxValue;	// in unit
	public string	strprice;
    public string   currencyCode;

    public GemInfo()
    {
    }

    public GemInfo( string productId, string name, int quantity, int price, string strprice, string currencyCode )
    {
        this.productId = productId;
        this.name = name;
        this.quantity = quantity;
        this.price = price;
        this.strprice = strprice;
        this.currencyCode = currencyCode;
    }
}

[Serializable]
public class ShopData : MonoBehaviour
{
    // クリスタルセットごとの価格と個数
    public List<GemInfo>  gems;

    public static ShopData Load()
    {
        // Resources.Load finds the prefab by its path under a Resources folder, and the ShopData
        // component is then taken from it.
        var asset = Resources.Load("ShopData/ShopData") as GameObject;
        return asset.GetComponent<ShopData>();
    }
}
