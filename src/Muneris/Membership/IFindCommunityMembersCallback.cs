/*
 * Callback that receives the found members, a command for finding more, a context and any error.
 */
using System.Collections.Generic;

namespace Muneris.Membership {
    public interface IFindCommunityMembersCallback : ICallback
    {
	    void onFindCommunityMembers(List<Member> members, FindCommunityMembersCommand more, CallbackContext callbackContext, MunerisException exception);
	}

}
