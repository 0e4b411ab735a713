namespace Muneris.Membership {

    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_Membership
     */
	public interface IAddCommunityMembersCallback : ICallback
	{
		/**
         * @brief Called when the certain task that MUST have a callback has completed.
         *
	     * @param callbackContext @copydoc Muneris::CallbackContext
	     * @param exception @copydoc Muneris::MunerisException
	     */
		void onAddCommunityMembers(CallbackContext callbackContext, MunerisException exception);
	}

}
