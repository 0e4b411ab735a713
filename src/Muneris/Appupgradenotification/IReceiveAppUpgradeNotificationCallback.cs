namespace Muneris.Appupgradenotification {
    /**
     * @brief Composes a method to be run in another context when a certain task that MUST have a callback has completed.
     * @ingroup Muneris_components_CSharp_AppUpgradeNotification
     */
	public interface IReceiveAppUpgradeNotificationCallback : ICallback
	{
		/// <summary>
		/// Receives the upgrade notice that was delivered to the app.
		/// </summary>
		void onReceiveAppUpgradeNotification(AppUpgradeNotification appUpgradeNotification);
	}

}
