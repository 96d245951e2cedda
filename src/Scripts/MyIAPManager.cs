using UnityEngine;

// IAP manager on the JSInterface object; the channel SDK (BrarefenSdkManager) does the paying.
public class MyIAPManager : MonoBehaviour
{
}
