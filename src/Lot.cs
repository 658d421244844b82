/*
 * Fills a shop lot's reward and cost labels at Start from the product matching Id.
 */
using UnityEngine;
using UnityEngine.UI;

public class Lot : MonoBehaviour
{
    public int Id;
    public Text Reward;
    public Text Cost;


    void Start ()
    {
        var product = InAppPanelManager.Instance.GetDataProduct(Id);
        Reward.text = product.Reward.ToString();
        Cost.text = product.Cost;


    }
	
	
}
