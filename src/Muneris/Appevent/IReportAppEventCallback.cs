using System.Collections.Generic;

namespace Muneris.Appevent {

    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_AppEvent
     */
	public interface IReportAppEventCallback : ICallback
	{
		/// <summary>
		/// Gets the reported event name together with its string parameters.
		/// </summary>
		void onReportAppEvent(string eventName, Dictionary<string, string> parameters, CallbackContext callbackContext);
	}

}
