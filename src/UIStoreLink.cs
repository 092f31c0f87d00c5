/*
 * Opens a store page for the app, either from a click on this object's Button or from a direct
 * ButtonOpenURL call. Awake optionally wires the click. _ComputeURLFromPLatform then picks a
 * per-store builder; each builder starts from an editable prefix field and, when m_AutoLinkCompute
 * is set, appends an id taken from AppController or the bundle identifier.
 */
using UnityEngine;

/// <summary>
/// Opens a store page: on iPhone and OS X the App Store link, elsewhere one chosen by the Android
/// store that the IAP manager reports. NotSpecified and any other value get urlGeneric.
/// </summary>
public class UIStoreLink : MonoBehaviour
{
    public bool addAfiliateId;
    public bool m_AutoLinkCompute = false;
    public string urlIOS = "http://itunes.apple.com/app/id";
    public string urlGooglePlay = "market://details?id=";
    public string urlAmazonApps = "amzn://apps/android?p=";
    public string urlSamsungApps = "samsungapps://ProductDetail/";
    public string urlWindowsStore = "http://www.microsoft.com/store/apps/";
    public string urlGeneric = "http://www.raltetro.example/applications.htm";

    public bool m_AutoAddListener = true;

    public UIStoreLink()
    {

    }

    void Awake()
    {
        // The listener is only wired when a Button is on this object; otherwise ButtonOpenURL must
        // be called from somewhere else.
        if (m_AutoAddListener && GetComponent <UnityEngine.UI.Button>())
        {
            GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                ButtonOpenURL();
            });
        }
    }

    public void ButtonOpenURL()
    {
        Application.OpenURL(_ComputeURLFromPLatform());
    }

    private string _ComputeURLIOS()
    {
        string url = urlIOS;
        // Without m_AutoLinkCompute, the prefix field must already hold the full address.
        if (m_AutoLinkCompute)
            url += AppController.appController.GetAppIdIOS();

        // The affiliate id is appended as a query parameter after the app id.
        if (addAfiliateId)
        {
            url += "?at=";
            url += AppController.appController.m_AffiliateIdIOS;
        }

        return url;
    }

    private string _ComputeURLGooglePlay()
    {
        string url = urlGooglePlay;
        // This and the next two builders follow the same rule: the prefix plus the bundle
        // identifier.
        if (m_AutoLinkCompute)
            url += Application.bundleIdentifier;

        return url;
    }

    private string _ComputeURLAmazonAppStore()
    {
        string url = urlAmazonApps;
        if (m_AutoLinkCompute)
            url += Application.bundleIdentifier;

        return url;
    }

    private string _ComputeURLSamsungApps()
    {
        string url = urlSamsungApps;
        if (m_AutoLinkCompute)
            url += Application.bundleIdentifier;

        return url;
    }

    private string _ComputeURLWindowsStore()
    {
        string url = urlWindowsStore;
        if (m_AutoLinkCompute)
            url += AppController.appController.GetAppIdWindows();

        return url;
    }

    private string _ComputeURLFromPLatform()
    {
        // These platforms are checked before the store query, so they never consult managerIAP.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
            return _ComputeURLIOS();

        // Every other platform is routed by the store that managerIAP reports, not only Android.
        switch (AppController.appController.managerIAP.GetAndroidStore())
        {
            case UnityEngine.Purchasing.AndroidStore.NotSpecified:
                return urlGeneric;

            case UnityEngine.Purchasing.AndroidStore.GooglePlay:
                return _ComputeURLGooglePlay();

            case UnityEngine.Purchasing.AndroidStore.AmazonAppStore:
                return _ComputeURLAmazonAppStore();

            case UnityEngine.Purchasing.AndroidStore.SamsungApps:
                return _ComputeURLSamsungApps();

            default:
                return urlGeneric;
        }
    }
}
