using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class OpenStoreAnalytics : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenStore(string StoreName)
    {
        var data = new Dictionary<string, object>()
        {
            {"store_name", StoreName}
        };
        AnalyticsEvent.StoreOpened(StoreType.Soft, data);
    }

}
