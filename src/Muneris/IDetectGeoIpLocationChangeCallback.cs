namespace Muneris {
    /**
    * @brief Composes a method to be run in another context when GeoIp change occurs.
    * @ingroup Muneris_components_CSharp_Locateip
    */
	public interface IDetectGeoIpLocationChangeCallback : ICallback
	{
		/// <summary>
		/// Gets the newly detected location.
		/// </summary>
		void onDetectGeoIpLocationChange(GeoIpLocation location);
	}

}
