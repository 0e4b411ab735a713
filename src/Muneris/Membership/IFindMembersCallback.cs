using System.Collections.Generic;

namespace Muneris.Membership {
    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_Membership
     */
	public interface IFindMembersCallback : ICallback
	{
		/**
         * @brief Called when the certain task that MUST have a callback has completed.
         *
	     * @param members @copydoc Muneris::Membership::Member
	     * @param callbackContext @copydoc Muneris::CallbackContext
	     * @param exception @copydoc Muneris::MunerisException
         * @param more @copydoc Muneris::Membership::FindMembersCommand
	     */
		void onFindMembers(List<Member> members, FindMembersCommand more, CallbackContext callbackContext, MunerisException exception);
	}

}
