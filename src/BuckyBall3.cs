using UnityEngine;

namespace WarOfDice
{
    public partial class BuckyBall3
    {
		LoadingBar loadingBar;

		/// <summary>
		/// Holds the bar that building this ball reports progress to.
		/// </summary>
		public BuckyBall3(LoadingBar loadingBar)
		{
			this.loadingBar = loadingBar;
		}
    }
}
