/*
 * Calls native iOS purchase functions linked into the app and receives their results as string
 * messages on this component. A purchase maps a store product id to a short code and starts the
 * native buy. One static callback is kept, and isBuyFinish calls it with true only for the string
 * "true".
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class IOSIAP : MonoBehaviour
{
    private static IOSIAP instance = null;

    /// <summary>
    /// Symbols resolve inside the app binary ("__Internal"), so these calls work only in an iOS
    /// build.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "InitIAPManager")]
    private static extern void InitIAPManager();

    [DllImport("__Internal", EntryPoint = "IsProductAvailable")]
    private static extern bool IsProductAvailable();

    [DllImport("__Internal", EntryPoint = "RequstProductInfo")]
    private static extern void RequstProductInfo(string s);

    [DllImport("__Internal", EntryPoint = "BuyProduct")]
    private static extern void BuyProduct(string s);

    [DllImport("__Internal", EntryPoint = "IsLogin")]
    private static extern void IsLogin();


    public List<string> productInfo = new List<string>();




    static System.Action<bool> IsBuyCallBack;



    /// <summary>
    /// Creates the object from the Resources prefab on first use and keeps it across scene loads;
    /// no scene lookup is done.
    /// </summary>
    public static IOSIAP GetInstance()
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<IOSIAP>("panel/Manager_IOS"));
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

    /// <summary>
    /// Each native product-info reply is appended; BuyProductClick clears the list before
    /// requesting again.
    /// </summary>
    private void ShowProductList(string s)
    {
        Debug.Log("获取product列表:" + s);
        productInfo.Add(s);
    }

    private void ProvideContent(string s)
    {
        Debug.Log("获取商品回执 : " + s);
    }

    public void init()
    {
    }



    // Use this for initialization
    void Start()
    {
    }

    public void BuyProductClick(string priductid,System.Action<bool> callback)
    {

        // The product-info request is sent only if the native check passes, but the purchase below
        // proceeds either way.
        if (IsProductAvailable())
        {
            productInfo = new List<string>();
            RequstProductInfo("1\t2\t3\t4\t6\t7\t8\t9\t10\t11\t15\t14");
        }
        else
        {
            Debug.Log("无法购买此商品！请联系客服！");
        }
        // Stored before the purchase so the native reply reaches this request's callback; a later
        // purchase replaces it.
        IsBuyCallBack = callback;
        // An id not listed here starts no purchase, though the callback above is still stored.
        switch (priductid)
        {
            case "com.freegames.ballsmonster_0.99":
                BuyProduct("1");
                break;
            case "com.freegames.ballsmonster_1.99":
                BuyProduct("2");
                break;
            case "com.freegames.ballsmonster_2.99":
                BuyProduct("3");
                break;
            case "com.freegames.ballsmonster_5.99":
                BuyProduct("4");
                break;
            case "com.freegames.ballsmonster_pg_0.99":
                BuyProduct("6");
                break;
            case "com.freegames.ballsmonster_pg_1.99":
                BuyProduct("7");
                break;
            case "com.freegames.ballsmonster_pg_2.99":
                BuyProduct("8");
                break;
            case "com.freegames.ballsmonster_pg_4.99":
                BuyProduct("9");
                break;
            case "com.freegames.ballsmonster_pg_7.99":
                BuyProduct("10");
                break;
            case "com.freegames.ballsmonster_pg_8.99":
                BuyProduct("11");
                break;
            case "com.freegames.ballsmonster_pg_19.99":
                BuyProduct("14");
                break;
            case "com.freegames.ballsmonster_noads_2.99":
                BuyProduct("15");
                break;
        }
    }

    public void isBuyFinish(string finish)
    {
        if (IsBuyCallBack != null)
        {
            IsBuyCallBack(finish == "true");
        }
    }
}
