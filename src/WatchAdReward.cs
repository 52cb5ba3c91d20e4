/*
 * Shows the reward popup that WatchAd opens. It turns on the coins or diamonds row according to
 * which key the message dictionary carries and writes that amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WatchAdReward : GiuPanel
{
    public GameObject coins;
    public GameObject diamonds;

    public Text coinsValue;
    public Text diamondsValue;
    
    protected internal override void OnOpened(Dictionary<object, object> messages = null)
    {
        base.OnOpened(messages);

        
        // messages must not be null, as ContainsKey is called on it directly. WatchAd passes
        // exactly one of the two keys.
        if (messages.ContainsKey("coins"))
        {
            coins.SetActive(true);
            coinsValue.text = messages["coins"].ToString();
        }
        else
        {
            coins.SetActive(false);
        }

        if (messages.ContainsKey("diamonds"))
        {
            diamonds.SetActive(true);
            diamondsValue.text = messages["diamonds"].ToString();
        }
        else
        {
            diamonds.SetActive(false);
        }
    }
}
