namespace Muneris.Membership {

    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_Membership
     */
	public interface IFindFriendsCallback : ICallback
    {
		/// <summary>
		/// Gets the friends found, a command for further results, the context and any exception.
		/// </summary>
		void onFindFriends(System.Collections.Generic.List<Member> friendMembers, FindFriendsCommand more, CallbackContext callbackContext, MunerisException exception);
	}

}
