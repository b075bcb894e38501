/*
 * Defines what a platform client provides for a loaded custom native template ad: its template id,
 * asset lookup by key, and click and impression reporting.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    interface ICustomNativeTemplateClient
    {
        //Returns the templeteId associated with this CustomNativeTemplate AdLoader.
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
