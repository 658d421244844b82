/*
 * Maps each index of IAPManager's consumable product list to its product id, and fills the
 * matching ProductData entry with a localized price. The map is built in Start, so lookups before
 * then fail, and an unknown index throws KeyNotFoundException.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class InAppPanelManager : MonoBehaviour {

	public static InAppPanelManager Instance;

	Dictionary<int, string> ids;

	public ProductData[] Data;

	void Awake()
	{
		if (Instance == null) Instance = this;
	}


	// Use this for initialization
	void Start () 
	{
		ids = new Dictionary<int, string>();
		var products = IAPManager.Instance.ConsumableProducts;

		for (int i = 0; i < products.Length; i++)
		{
			ids.Add(i, products[i]);
		}
	}

    public ProductData GetDataProduct(int id)
    {
        ProductMetadata data;
        data = IAPManager.Instance.GetProductMetadata(ids[id]);
        // Cost becomes the currency code and price joined by a space, e.g. "USD 0.99"; Data needs
        // an entry at every product index.
        Data[id].Cost = data.isoCurrencyCode + " " + data.localizedPrice.ToString();
        return Data[id];
    }

	public string GetProductId(int id)
	{
		return ids[id];
	}

	public int GetProductLen()
	{
		return ids.Count;
	}



}
