/*
 * Declares the contract for C# objects tied to native objects, identified by an object id and a
 * native class name, plus callback proxies.
 */
using System;

namespace Muneris.Bridge {
    /**
     * @addtogroup Muneris_components_CSharp_Bridge
     * @{
     */

    public interface IBridgeObject
    {
	    long GetObjectId();
        string GetNativeClassName();
        string ToString();
        bool Equals(object obj);

        int GetHashCode();
    }

    public interface ICallbackProxy
    {
        String NativeClassName { get; }
    }
    /// @}
}
