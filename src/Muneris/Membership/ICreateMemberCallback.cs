namespace Muneris.Membership {

    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_Membership
     */
	public interface ICreateMemberCallback : ICallback
	{
		/**
         * @brief Called when the certain task that MUST have a callback has completed.
         *
	     * @param member The Member what is this task is relative against.
	     * @param callbackContext @copydoc Muneris::CallbackContext
	     * @param exception @copydoc Muneris::MunerisException
	     */
		void onCreateMember(Member member, CallbackContext callbackContext, MunerisException exception);
	}

}
