/*
 * Callback that receives the installed apps, a command for finding more, a context and any error.
 */
using System.Collections.Generic;

namespace Muneris.Membership {
    public interface IFindInstalledAppsCallback : ICallback
    {
	    void onFindInstalledApps(List<IApp> apps, FindInstalledAppsCommand more, CallbackContext callbackContext, MunerisException exception);
	}

}
