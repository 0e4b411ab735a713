namespace Muneris.Membership {

    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_Membership
     */
	public interface IFindOrCreateMemberCallback : ICallback
	{
		/**
         * @brief Called when the certain task that MUST have a callback has completed.
         *
	     * @param member The Member what is this task is relative against.
         * @param isCreated Define if the Member is a result of FindOrCreate() has created a new Member or not
	     * @param callbackContext @copydoc Muneris::CallbackContext
	     * @param exception @copydoc Muneris::MunerisException
	     */
		void onFindOrCreateMember(Member member, bool isCreated, CallbackContext callbackContext, MunerisException exception);
	}

}
