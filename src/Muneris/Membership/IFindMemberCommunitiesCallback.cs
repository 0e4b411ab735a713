using System.Collections.Generic;

namespace Muneris.Membership {
    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_Membership
     */
	public interface IFindMemberCommunitiesCallback : ICallback
	{
		/**
         * @brief Called when the certain task that MUST have a callback has completed.
         *
	     * @param communities @copydoc Muneris::Membership::Community
	     * @param callbackContext @copydoc Muneris::CallbackContext
	     * @param exception @copydoc Muneris::MunerisException
         * @param more @copydoc Muneris::Membership::FindMemberCommunitiesCommand
	     */
		void onFindMemberCommunities(List<Community> communities, FindMemberCommunitiesCommand more, CallbackContext callbackContext, MunerisException exception);
	}

}
