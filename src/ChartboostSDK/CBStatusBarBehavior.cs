namespace ChartboostSDK
{
	/**
	 * @brief This enum defines how the Chartboost is managing the status bar width when showing an interstitial
	 */
	public enum CBStatusBarBehavior
	{
		/**
		 * Do not do anything
		 */
		Ignore = 0,

		/**
		 * Shows an interstitial respecting the immersive mode/buttons only mode
		 */
		RespectButtons = 1,

		/**
		 * Shows an interstitial respecting the status and buttons only mode (when status bar is hidden, let's the user tap to show it first)
		 */
		Respect = 2
	}
}
