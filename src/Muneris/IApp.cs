using System;

namespace Muneris {

    /**
     * @brief An app that can be found and launched.
     * @ingroup Muneris_components_CSharp_Core
     */
    public interface IApp
    {
        /// <summary>
        /// Describes an app that can be found and launched. The URLs are returned as System.Uri.
        /// </summary>
        string getAppId();
        string getName();
        string getPackageName();
        Uri getAppUrl();
        Uri getImageUrl();
        string getAppStoreId();
        void launch();
    }

}
