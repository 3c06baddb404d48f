/*
 * An empty iOS StoreKit purchase manager that exists only as an ISN_Singleton.
 */
using UnityEngine;
using SA.iOS.StoreKit;
using SA.iOS.Utilities;

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
}
