namespace Muneris {
    /**
    * @brief Composes a method to be run in another context when a change in network connectivity is detected.
    * @ingroup Muneris_components_CSharp_DetectNetworkConnectivity
    */
    public interface IDetectNetworkConnectivityChangeCallback : ICallback
    {
        /// <summary>
        /// online tells whether the device now has network connectivity.
        /// </summary>
        void onDetectNetworkConnectivityChange(bool online);
    }

}
